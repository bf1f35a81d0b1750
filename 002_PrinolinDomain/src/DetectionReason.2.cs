namespace Prinolin.Domain;

public enum DetectionReason
{
    Unknown,
    LayoutMismatch,
    LowConfidence,
    UnsupportedLayout,
    EmptyText
}
