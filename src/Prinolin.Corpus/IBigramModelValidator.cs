/*
 * Checks a bigram model; BigramModelValidator throws on failure.
 */
namespace Prinolin.Corpus;

public interface IBigramModelValidator
{
    void Validate(IBigramModel model);
}
