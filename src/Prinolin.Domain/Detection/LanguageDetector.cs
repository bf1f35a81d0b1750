/*
 * Detects whether text was typed in the wrong one of two keyboard layouts. It counts Cyrillic and
 * Latin letters, rejecting text that is empty, has neither script, or mixes them. The dominant
 * script becomes the source, and layouts with ids "ru" and "en" are looked up in the given list.
 * The text is converted through the registry's profile, and the result is scored against small
 * word lists and the share of target-script letters. A score of at least 0.5 reports
 * LayoutMismatch with both layouts; otherwise the result has only the source layout.
 */
namespace Prinolin.Domain.Detection;

internal sealed class LanguageDetector : ILanguageDetector
{
    /// <summary>
    /// Word lists are matched against lowercased, space-separated tokens, so a word with
    /// punctuation attached, such as "привет,", does not count.
    /// </summary>
    private static readonly HashSet<string> RuWords = new(StringComparer.Ordinal) {
                "я", "и", "в", "не", "на", "ты", "он", "она", "это", "привет" };
    private static readonly HashSet<string> EnWords = new(StringComparer.Ordinal) {
                "i", "a", "to", "in", "is", "it", "you", "the", "hello" };

    private const double MixedThreshold = 0.2;
    private const double SwitchThreshold = 0.5;

    private readonly ILayoutRegistry _registry;

    public LanguageDetector(ILayoutRegistry registry)
    {
        ArgumentNullException.ThrowIfNull(registry);
        _registry = registry;
    }

    public DetectionResult Analyze(string text, Layout currentLayout)
        => Detect(TextSnapshot.FromText(text, DateTimeOffset.Now), _registry.All);

    public DetectionResult Detect(
        TextSnapshot snapshot,
        IReadOnlyCollection<Layout> availableLayouts)
    {
        ArgumentNullException.ThrowIfNull(snapshot);
        ArgumentNullException.ThrowIfNull(availableLayouts);

        var text = snapshot.Text;

        if (string.IsNullOrWhiteSpace(text))
            return Inconclusive(ConfidenceScore.One, DetectionReason.EmptyText);

        int ruChars = CountCyrillic(text);
        int enChars = CountLatin(text);
        int scriptChars = ruChars + enChars;

        // Text made only of digits, punctuation or other scripts is also reported as EmptyText.
        if (scriptChars == 0)
            return Inconclusive(ConfidenceScore.One, DetectionReason.EmptyText);

        double ruFraction = (double)ruChars / scriptChars;
        double enFraction = 1.0 - ruFraction;

        // Example: 3 Cyrillic and 7 Latin letters give fractions 0.3 and 0.7, both above 0.2, so
        // the result is LowConfidence. With 1 and 9 the Cyrillic fraction is 0.1, so detection
        // continues with English dominant.
        if (ruFraction > MixedThreshold && enFraction > MixedThreshold)
            return Inconclusive(ConfidenceScore.From(0.3), DetectionReason.LowConfidence);

        // Equal counts count as Russian-dominant.
        bool ruDominant = ruChars >= enChars;
        string sourceLang = ruDominant ? "ru" : "en";
        string targetLang = ruDominant ? "en" : "ru";

        Layout? sourceLayout = FindLayout(availableLayouts, sourceLang);
        Layout? targetLayout = FindLayout(availableLayouts, targetLang);

        if (sourceLayout is null || targetLayout is null)
            return Inconclusive(ConfidenceScore.From(0.5), DetectionReason.UnsupportedLayout);

        LayoutProfile profile;
        // A missing profile for the layout pair is reported as UnsupportedLayout rather than
        // thrown.
        try
        {
            profile = _registry.GetProfile(sourceLayout, targetLayout);
        }
        catch (UnsupportedLayoutException)
        {
            return Inconclusive(ConfidenceScore.From(0.5), DetectionReason.UnsupportedLayout);
        }

        var converted = profile.Convert(text);
        double switchScore = ComputeSwitchScore(converted, targetLang);

        if (switchScore >= SwitchThreshold)
        {
            return new DetectionResult(
                shouldSwitch: true,
                confidence: ConfidenceScore.From(switchScore),
                detectedSourceLayout: sourceLayout,
                suggestedTargetLayout: targetLayout,
                reason: DetectionReason.LayoutMismatch);
        }

        // Confidence here is in not switching, floored at 0.5; a score of 0.3 gives 0.7.
        return new DetectionResult(
            shouldSwitch: false,
            confidence: ConfidenceScore.From(Math.Max(0.5, 1.0 - switchScore)),
            detectedSourceLayout: sourceLayout,
            suggestedTargetLayout: null,
            reason: DetectionReason.Unknown);
    }

    private static double ComputeSwitchScore(string converted, string targetId)
    {
        // Without at least one known target word the score stays below SwitchThreshold, so no
        // switch is suggested.
        if (!ContainsKnownWord(converted, targetId))
            return 0.3;

        int targetChars = targetId == "ru"
            ? CountCyrillic(converted)
            : CountLatin(converted);
        int totalLetters = converted.Count(char.IsLetter);
        double targetFraction = totalLetters > 0
            ? (double)targetChars / totalLetters
            : 0.0;

        int matchedWords = CountWordMatches(converted, targetId);
        // Once a word matches, the score is at least 0.6 and so always switches. Example: 2
        // matched words with every letter in the target script gives 0.6 + 0.05 + 0.2 = 0.85. Five
        // or more matches with a full target fraction give 1.0, which is capped to 0.98.
        return Math.Min(0.6 + Math.Min(matchedWords - 1, 4) * 0.05 + targetFraction * 0.2, 0.98);
    }

    private static bool ContainsKnownWord(string text, string targetId)
        => CountWordMatches(text, targetId) > 0;

    private static int CountWordMatches(string text, string targetId)
    {
        var words = targetId == "ru" ? RuWords : EnWords;
        return text.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .Count(w => words.Contains(w.ToLowerInvariant()));
    }

    /// <summary>
    /// The range А through я covers Russian letters except Ё and ё, which are added separately.
    /// </summary>
    private static int CountCyrillic(string text)
        => text.Count(c => c is >= '\u0410' and <= '\u044F' or '\u0401' or '\u0451');

    /// <summary>
    /// Only ASCII letters count as Latin.
    /// </summary>
    private static int CountLatin(string text)
        => text.Count(c => c is >= 'a' and <= 'z' or >= 'A' and <= 'Z');

    private static Layout? FindLayout(IReadOnlyCollection<Layout> layouts, string id)
        => layouts.FirstOrDefault(l => string.Equals(l.Id, id, StringComparison.OrdinalIgnoreCase));

    private static DetectionResult Inconclusive(ConfidenceScore confidence, DetectionReason reason)
        => new(shouldSwitch: false, confidence: confidence,
               detectedSourceLayout: null, suggestedTargetLayout: null, reason: reason);
}
