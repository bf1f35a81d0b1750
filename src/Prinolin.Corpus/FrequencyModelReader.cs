/*
 * Loads a frequency model from JSON, matching property names case-insensitively. It wraps a
 * missing file, a null document or a parse error in FrequencyModelException, and it leaves
 * validation to FrequencyModelValidator.
 */
using System.Text.Json;

namespace Prinolin.Corpus;

public sealed class FrequencyModelReader : IFrequencyModelReader
{
    private static readonly JsonSerializerOptions JsonOptions =
        new() { PropertyNameCaseInsensitive = true };

    public IFrequencyModel Read(string path)
    {
        ArgumentNullException.ThrowIfNull(path);

        if (!File.Exists(path))
            throw new FrequencyModelException($"Frequency model {path} not found.");

        try
        {
            using var stream = File.OpenRead(path);
            var document = JsonSerializer.Deserialize<FrequencyModelDocument>(stream, JsonOptions)
                ?? throw new FrequencyModelException($"Frequency model {path} deserialized to null.");

            // A missing Entries array becomes empty. A missing UniqueWords arrives as 0 rather
            // than the entry count.
            return new FrequencyModel(document.TotalWordCount, document.Entries ?? [], document.UniqueWords);
        }
        catch (JsonException exception)
        {
            throw new FrequencyModelException($"Frequency model {path} is not valid JSON: {exception.Message}", exception);
        }
    }
}
