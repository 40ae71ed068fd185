/*
 * Salt bytes from an input string, at least minimumLength long and repeatable for the same input.
 */
namespace SelvaRen.Shared.Services
{
    public interface ISaltService
    {
        byte[] GenerateSalt(string input, int minimumLength);
    }
}
