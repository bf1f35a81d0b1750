/*
 * Registers two fixed layouts and builds character maps for converting text typed in one into the
 * other. GetProfile resolves both layouts by id through BuildProfile, which finds each id ignoring
 * case, rejects a pair that resolves to the same layout, and pairs the characters found at equal
 * indexes of the two key strings.
 */
namespace Prinolin.Domain;

/// <summary>
/// Knows the English (US QWERTY) and Russian (ЙЦУКЕН) layouts and maps each key
/// between them by its position on the keyboard.
/// </summary>
internal sealed class LayoutRegistry : ILayoutRegistry
{
    // Characters on the same key position, lower case then upper case.
    private const string EnglishKeys = "`qwertyuiop[]asdfghjkl;'zxcvbnm,.~QWERTYUIOP{}ASDFGHJKL:\"ZXCVBNM<>";
    /// <summary>
    /// Must keep the same length and order as EnglishKeys, since character i here sits on the same
    /// key as character i there; index 1 pairs 'q' with 'й'.
    /// </summary>
    private const string RussianKeys = "ёйцукенгшщзхъфывапролджэячсмитьбюЁЙЦУКЕНГШЩЗХЪФЫВАПРОЛДЖЭЯЧСМИТЬБЮ";

    private static readonly Layout English = new("en", "English (US)", new LanguageCode("en"));
    private static readonly Layout Russian = new("ru", "Russian", new LanguageCode("ru"));

    public IReadOnlyList<Layout> All { get; } = [English, Russian];

    /// <summary>
    /// Always reports English; nothing else is consulted.
    /// </summary>
    public Layout Current => English;

    /// <summary>
    /// Returns null when no id matches, so "RU" still finds Russian.
    /// </summary>
    public Layout? Get(string id) =>
        All.FirstOrDefault(l => string.Equals(l.Id, id, StringComparison.OrdinalIgnoreCase));

    public Layout GetById(string id) =>
        Get(id) ?? throw new UnsupportedLayoutException($"Layout '{id}' is not supported.");

    public IReadOnlyCollection<Layout> GetSupportedLayouts() => All;

    public LayoutProfile GetProfile(Layout sourceLayout, Layout targetLayout)
    {
        ArgumentNullException.ThrowIfNull(sourceLayout);
        ArgumentNullException.ThrowIfNull(targetLayout);
        return BuildProfile(sourceLayout.Id, targetLayout.Id);
    }

    public LayoutProfile BuildProfile(string sourceLayoutId, string targetLayoutId)
    {
        var source = GetById(sourceLayoutId);
        var target = GetById(targetLayoutId);
        // Ids resolve to the shared static instances, so "en" with "EN" is rejected here.
        if (source == target)
            throw new UnsupportedLayoutException("Source and target layouts must differ.");

        // Any source other than English is taken as Russian, so "en" to "ru" maps 'q' to 'й' and
        // the reverse maps 'й' to 'q'; characters absent from both strings get no entry.
        var (from, to) = source == English ? (EnglishKeys, RussianKeys) : (RussianKeys, EnglishKeys);
        var map = new Dictionary<char, char>(from.Length);
        for (var i = 0; i < from.Length; i++)
            map[from[i]] = to[i];

        return new LayoutProfile(source, target, map);
    }
}
