/*
 * Checks a frequency model; FrequencyModelValidator throws on failure.
 */
namespace Prinolin.Corpus;

public interface IFrequencyModelValidator
{
    void Validate(IFrequencyModel model);
}
