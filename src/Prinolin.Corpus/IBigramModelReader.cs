/*
 * Loads a bigram model from a file path.
 */
namespace Prinolin.Corpus;

public interface IBigramModelReader
{
    IBigramModel Read(string path);
}
