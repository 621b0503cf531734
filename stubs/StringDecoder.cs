// Stand-in for the product's hidden-string table (see README): it decodes nothing and returns the
// id as text, so code that asks for a hidden string gets "-1368688155" and takes that branch.
internal static class StringDecoder
{
    internal static string DecodeString(int id)
    {
        return id.ToString();
    }

    internal static string Decode(int id)
    {
        return id.ToString();
    }
}
