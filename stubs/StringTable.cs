// Stand-in for the program's hidden string table, which is not part of this source and is not
// decoded here: every key gives back its own number as its text.
internal static class StringTable
{
    public static string ky(int key)
    {
        return key.ToString();
    }
}
