/*
 * Builds a repeatable Guid by SHA-256 hashing a namespace Guid plus a UTF-8 name, so equal inputs
 * always give the same Guid.
 */
using System.Security.Cryptography;
using System.Text;

namespace Prinolin.Infrastructure.Exclusions;

internal static class DeterministicGuid
{
    public static Guid ForName(Guid namespaceId, string name)
    {
        var data = namespaceId.ToByteArray();
        // ToByteArray yields the first three fields little-endian; this swap makes them big-endian
        // for hashing, and the later swap restores the layout that new Guid expects.
        SwapByteOrder(data);
        var nameBytes = Encoding.UTF8.GetBytes(name);
        var combined = new byte[data.Length + nameBytes.Length];
        data.CopyTo(combined, 0);
        nameBytes.CopyTo(combined, data.Length);
        var hash = SHA256.HashData(combined);
        var result = new byte[16];
        Array.Copy(hash, result, 16);
        // In the big-endian layout this forces version 5 and the RFC 4122 variant, e.g. 0xA7
        // becomes 0x57 and 0xD3 becomes 0x93.
        result[6] = (byte)((result[6] & 0x0F) | 0x50);
        result[8] = (byte)((result[8] & 0x3F) | 0x80);
        SwapByteOrder(result);
        return new Guid(result);
    }

    private static void SwapByteOrder(byte[] bytes)
    {
        (bytes[0], bytes[3]) = (bytes[3], bytes[0]);
        (bytes[1], bytes[2]) = (bytes[2], bytes[1]);
        (bytes[4], bytes[5]) = (bytes[5], bytes[4]);
        (bytes[6], bytes[7]) = (bytes[7], bytes[6]);
    }
}
