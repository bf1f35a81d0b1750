using System.Collections.Generic;

namespace Prinolin.Domain;

/// <summary>
/// Holds all known layouts and builds profiles for every translation pair.
/// Injectable into application services and the detector.
/// </summary>
public partial interface ILayoutRegistry
{
    /// <summary>Returns all layouts currently available on this system.</summary>
    IReadOnlyList<Layout> All { get; }

    /// <summary>Returns the layout with the given ID, or null if not found.</summary>
    Layout? Get(string id);

    /// <summary>
    /// Returns the system default layout as a stand-in for active layout detection.
    /// </summary>
    Layout Current { get; }

    /// <summary>
    /// Builds a LayoutProfile by looking up both layout IDs and assembling the
    /// character-mapping dictionary.
    /// Throws UnsupportedLayoutException if either ID is not recognised or if
    /// source == target.
    /// </summary>
    LayoutProfile BuildProfile(string sourceLayoutId, string targetLayoutId);
}
