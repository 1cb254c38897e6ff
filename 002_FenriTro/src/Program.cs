/*
 * Entry point: creates the game, runs its loop until exit, then disposes of it.
 */
namespace FenriTro
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (EscapeEngine game = new EscapeEngine())
            {
                game.Run();
            }
        }
    }
}
