/*
 * The three correction scopes passed to policies and decision services.
 */
namespace Prinolin.Domain;

public enum CorrectionMode
{
    FullText,
    SelectionOnly,
    LastWord
}
