// The host's part: starts the game as Unity would load its first scene (filled by the start issue).
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
