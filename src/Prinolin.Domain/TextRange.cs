/*
 * Span of text with non-negative start and length; the constructor rejects negatives, and
 * FitsWithin compares End with a text length.
 */
namespace Prinolin.Domain;

public readonly record struct TextRange
{
    public int Start { get; }
    public int Length { get; }
    public int End => Start + Length;

    public TextRange(int start, int length)
    {
        if (start < 0)
            throw new InvalidTextRangeException($"Start must be >= 0 but was {start}.");
        if (length < 0)
            throw new InvalidTextRangeException($"Length must be >= 0 but was {length}.");
        Start = start;
        Length = length;
    }

    /// <summary>
    /// A range ending exactly at the text length fits; for example, start 3 and length 2 fits in 5.
    /// </summary>
    public bool FitsWithin(int textLength) => End <= textLength;
}
