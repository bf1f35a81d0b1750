/*
 * Loads a frequency model from a file path.
 */
namespace Prinolin.Corpus;

public interface IFrequencyModelReader
{
    IFrequencyModel Read(string path);
}
