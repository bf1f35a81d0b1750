using System.Collections.Generic;

namespace Prinolin.Domain;

public interface ILanguageDetector
{
    DetectionResult Detect(TextSnapshot snapshot, IReadOnlyCollection<Layout> availableLayouts);
}
