namespace Prinolin.Application.WordExclusions;

/// <summary>A word that must not be corrected.</summary>
public sealed record WordExclusionRule(string Word);
