// Stand-in for the Xbox-only Thread.SetProcessorAffinity: the operating system places threads here.
using System.Threading;

namespace FenriTro
{
    public static class ThreadAffinity
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
