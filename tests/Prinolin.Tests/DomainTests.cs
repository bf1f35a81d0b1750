/*
 * Tests the AddDomain services. The cases cover detection of text typed in the wrong layout,
 * correction decisions and their confidence thresholds for each mode, and the policy's skip
 * reasons. They also cover the layout registry's conversions and range checks on text snapshots.
 * The Switch and NoSwitch helpers build detection results directly, so Decide and the policy can
 * be tested without the detector.
 */
using Microsoft.Extensions.DependencyInjection;
using Prinolin.Domain;
using Prinolin.Domain.Correction;
using Prinolin.Domain.Decision;

namespace Prinolin.Tests;

public sealed class DomainTests
{
    private readonly ServiceProvider _services = new ServiceCollection().AddDomain().BuildServiceProvider();

    private T Get<T>() where T : notnull => _services.GetRequiredService<T>();

    /// <summary>
    /// Detection runs against every registered layout rather than only the current one.
    /// </summary>
    private DetectionResult Detect(string text) =>
        Get<ILanguageDetector>().Detect(TextSnapshot.FromText(text, DateTimeOffset.Now), Get<ILayoutRegistry>().All);

    /// <summary>
    /// Analysis uses the registry's current layout, which the registry test shows is en.
    /// </summary>
    private SwitchDecision Analyze(TextSnapshot snapshot) =>
        Get<ICorrectionDecisionService>().Analyze(snapshot, Get<ILayoutRegistry>().Current);

    /// <summary>
    /// A recommended switch from en to ru, with the confidence the test chooses.
    /// </summary>
    private static DetectionResult Switch(double confidence) =>
        new(true, ConfidenceScore.From(confidence), new Layout("en", "en", new("en")), new Layout("ru", "ru", new("ru")),
            DetectionReason.LayoutMismatch);

    private static DetectionResult NoSwitch(DetectionReason reason, double confidence = 0.7) =>
        new(false, ConfidenceScore.From(confidence), null, null, reason);

    [Fact]
    public void Detect_RussianWordTypedOnEnglishLayout_RecommendsSwitchToRussian()
    {
        // These are the en keys that hold привет on the ru layout.
        var result = Detect("ghbdtn");

        Assert.True(result.ShouldSwitch);
        Assert.Equal("en", result.DetectedSourceLayout?.Id);
        Assert.Equal("ru", result.SuggestedTargetLayout?.Id);
        Assert.Equal(DetectionReason.LayoutMismatch, result.Reason);
    }

    /// <summary>
    /// Correct English gives Unknown, and blanks or digits alone count as empty text. Mixed scripts
    /// give low confidence.
    /// </summary>
    [Theory]
    [InlineData("hello", DetectionReason.Unknown)]
    [InlineData("   ", DetectionReason.EmptyText)]
    [InlineData("12 34", DetectionReason.EmptyText)]
    [InlineData("hello мир", DetectionReason.LowConfidence)]
    public void Detect_TextThatNeedsNoSwitch_GivesItsReason(string text, DetectionReason reason)
    {
        var result = Detect(text);

        Assert.False(result.ShouldSwitch);
        Assert.Equal(reason, result.Reason);
    }

    /// <summary>
    /// The conversion works both ways: en keys give Russian, and ru keys (руддщ) give hello.
    /// </summary>
    [Theory]
    [InlineData("ghbdtn vbh", "привет мир")]
    [InlineData("руддщ", "hello")]
    public void Analyze_TextInWrongLayout_SwitchesAndCorrects(string text, string corrected)
    {
        var decision = Analyze(TextSnapshot.FromText(text, DateTimeOffset.Now));

        Assert.Equal(SwitchDecisionType.SwitchAndCorrect, decision.Type);
        Assert.Equal(corrected, decision.Correction?.CorrectedText);
        Assert.Equal(text, decision.Correction?.OriginalText);
    }

    [Fact]
    public void Analyze_CorrectOrMixedText_TakesNoAction()
    {
        Assert.Equal(SwitchDecisionType.NoAction, Analyze(TextSnapshot.FromText("hello", DateTimeOffset.Now)).Type);

        // Mixed-script text gets no action, as its low-confidence detection leads to NoAction.
        Assert.Equal(SwitchDecisionType.NoAction, Analyze(TextSnapshot.FromText("hello мир", DateTimeOffset.Now)).Type);
    }

    [Fact]
    public void Analyze_WithSelection_CorrectsOnlyTheSelection()
    {
        // TextRange takes a start and a length: (6, 6) covers ghbdtn in hello ghbdtn, so the
        // result is привет without the leading word.
        var decision = Analyze(TextSnapshot.Create("hello ghbdtn", new TextRange(6, 6), DateTimeOffset.Now));

        Assert.Equal("привет", decision.Correction?.CorrectedText);
        Assert.Equal(CorrectionMode.SelectionOnly, decision.Correction?.Mode);
    }

    /// <summary>
    /// LastWord switches at 0.95 but not at 0.85, SelectionOnly at 0.70 but not at 0.65, and
    /// FullText already at 0.50. Given only a detection, Decide returns SwitchOnly, not
    /// SwitchAndCorrect.
    /// </summary>
    [Theory]
    [InlineData(0.95, CorrectionMode.LastWord, SwitchDecisionType.SwitchOnly)]
    [InlineData(0.85, CorrectionMode.LastWord, SwitchDecisionType.NoAction)]
    [InlineData(0.70, CorrectionMode.SelectionOnly, SwitchDecisionType.SwitchOnly)]
    [InlineData(0.65, CorrectionMode.SelectionOnly, SwitchDecisionType.NoAction)]
    [InlineData(0.50, CorrectionMode.FullText, SwitchDecisionType.SwitchOnly)]
    public void Decide_AppliesThePerModeThreshold(double confidence, CorrectionMode mode, SwitchDecisionType expected)
    {
        Assert.Equal(expected, Get<ICorrectionDecisionService>().Decide(Switch(confidence), mode).Type);
    }

    /// <summary>
    /// Without a recommended switch, every reason leads to NoAction in every mode tested.
    /// </summary>
    [Theory]
    [InlineData(DetectionReason.Unknown, CorrectionMode.FullText, SwitchDecisionType.NoAction)]
    [InlineData(DetectionReason.EmptyText, CorrectionMode.FullText, SwitchDecisionType.NoAction)]
    [InlineData(DetectionReason.UnsupportedLayout, CorrectionMode.FullText, SwitchDecisionType.NoAction)]
    [InlineData(DetectionReason.LowConfidence, CorrectionMode.FullText, SwitchDecisionType.NoAction)]
    [InlineData(DetectionReason.LowConfidence, CorrectionMode.LastWord, SwitchDecisionType.NoAction)]
    public void Decide_WithoutRecommendedSwitch_FollowsTheReason(
        DetectionReason reason, CorrectionMode mode, SwitchDecisionType expected)
    {
        Assert.Equal(expected, Get<ICorrectionDecisionService>().Decide(NoSwitch(reason), mode).Type);
    }

    [Fact]
    public void Policy_ProceedsOnConfidentMismatch()
    {
        // Unlike the built helpers, this uses a real detection of ghbdtn.
        Assert.True(Get<ICorrectionPolicy>().Evaluate(Detect("ghbdtn"), CorrectionMode.FullText).ShouldCorrect);
    }

    /// <summary>
    /// Each detection reason maps to its own skip text; Unknown reads as no switch being needed.
    /// </summary>
    [Theory]
    [InlineData(DetectionReason.EmptyText, "Empty text")]
    [InlineData(DetectionReason.LowConfidence, "Low confidence")]
    [InlineData(DetectionReason.UnsupportedLayout, "Unsupported layout")]
    [InlineData(DetectionReason.Unknown, "No switch needed")]
    public void Policy_SkipsWithItsReason(DetectionReason reason, string skipReason)
    {
        var decision = Get<ICorrectionPolicy>().Evaluate(NoSwitch(reason), CorrectionMode.FullText);

        Assert.False(decision.ShouldCorrect);
        Assert.Equal(skipReason, decision.SkipReason);
    }

    [Fact]
    public void LayoutRegistry_ListsLayoutsAndBuildsProfilesBothWays()
    {
        var registry = Get<ILayoutRegistry>();

        // Supported layouts come in the order en, ru, and Get returns null for an unknown id
        // instead of throwing.
        Assert.Equal(["en", "ru"], registry.GetSupportedLayouts().Select(l => l.Id));
        Assert.Equal("en", registry.Current.Id);
        Assert.Equal("ru", registry.GetById("ru").Id);
        Assert.Null(registry.Get("de"));
        // Shift with the backquote key gives Ё, while spaces and ! are kept: ~krf Ghbdtn! becomes
        // Ёлка Привет!. The reverse below also keeps ?.
        Assert.Equal("Ёлка Привет!", registry.GetProfile(registry.GetById("en"), registry.GetById("ru")).Convert("~krf Ghbdtn!"));
        Assert.Equal("~krf? Ghbdtn!", registry.BuildProfile("ru", "en").Convert("Ёлка? Привет!"));
    }

    /// <summary>
    /// An unknown source, an unknown target or the same layout on both sides all throw.
    /// </summary>
    [Theory]
    [InlineData("de", "ru")]
    [InlineData("en", "de")]
    [InlineData("ru", "ru")]
    public void LayoutRegistry_UnknownOrSameLayout_Throws(string source, string target)
    {
        Assert.Throws<UnsupportedLayoutException>(() => Get<ILayoutRegistry>().BuildProfile(source, target));
    }

    [Fact]
    public void TextRangeAndSnapshot_RejectOutOfBoundsRanges()
    {
        Assert.Throws<InvalidTextRangeException>(() => new TextRange(-1, 0));
        Assert.Throws<InvalidTextRangeException>(() => new TextRange(0, -1));
        // Start 2 with length 2 ends at 4, past the 3 characters of abc, so Create throws; (0, 3)
        // covers the whole text.
        Assert.Throws<InvalidTextRangeException>(() => TextSnapshot.Create("abc", new TextRange(2, 2), DateTimeOffset.Now));
        Assert.Equal("abc", TextSnapshot.Create("abc", new TextRange(0, 3), DateTimeOffset.Now).Text);
    }
}
