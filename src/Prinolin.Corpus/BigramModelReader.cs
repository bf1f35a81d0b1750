/*
 * Loads a bigram model from JSON, matching property names case-insensitively. It wraps a missing
 * file, a null document or a parse error in BigramModelException, and it leaves validation to
 * BigramModelValidator.
 */
using System.Text.Json;

namespace Prinolin.Corpus;

public sealed class BigramModelReader : IBigramModelReader
{
    private static readonly JsonSerializerOptions JsonOptions =
        new() { PropertyNameCaseInsensitive = true };

    public IBigramModel Read(string path)
    {
        ArgumentNullException.ThrowIfNull(path);

        if (!File.Exists(path))
            throw new BigramModelException($"Bigram model {path} not found.");

        try
        {
            using var stream = File.OpenRead(path);
            var document = JsonSerializer.Deserialize<BigramModelDocument>(stream, JsonOptions)
                ?? throw new BigramModelException($"Bigram model {path} deserialized to null.");

            // A missing Entries array becomes empty. A missing UniqueBigrams arrives as 0 rather
            // than the entry count.
            return new BigramModel(document.TotalBigrams, document.Entries ?? [], document.UniqueBigrams);
        }
        catch (JsonException exception)
        {
            throw new BigramModelException($"Bigram model {path} is not valid JSON: {exception.Message}", exception);
        }
    }
}
