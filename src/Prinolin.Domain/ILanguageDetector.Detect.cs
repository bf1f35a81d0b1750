/*
 * Detector contract that analyses a text snapshot against the layouts callers make available.
 */
using System.Collections.Generic;

namespace Prinolin.Domain;

public partial interface ILanguageDetector
{
    DetectionResult Detect(TextSnapshot snapshot, IReadOnlyCollection<Layout> availableLayouts);
}
