/*
 * Registry lookups for supported layouts, a layout by id, and a character profile between two
 * layouts.
 */
using System.Collections.Generic;

namespace Prinolin.Domain;

public partial interface ILayoutRegistry
{
    IReadOnlyCollection<Layout> GetSupportedLayouts();
    Layout GetById(string id);
    LayoutProfile GetProfile(Layout sourceLayout, Layout targetLayout);
}
