// Stand-in for the RS485 line: a pseudo-terminal from libc. The devices hold its master side; the
// app opens the other side, /dev/pts/N, as its serial device.
using System;
using System.Runtime.InteropServices;

namespace keydepositor.Devices
{
    internal static class Pty
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100;

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc", SetLastError = true)] public static extern nint read(int fd, byte[] buffer, nint count);
        [DllImport("libc", SetLastError = true)] public static extern nint write(int fd, byte[] buffer, nint count);

        /// <summary>
        /// Returns the master's descriptor and the terminal's path. The terminal is put in raw mode
        /// and kept open here too, so the master never sees it closed.
        /// </summary>
        public static int Open(out string terminal)
        {
            int master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
                throw new InvalidOperationException("pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            terminal = Marshal.PtrToStringAnsi(ptsname(master));
            int slave = open(terminal, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            if (slave < 0 || tcgetattr(slave, termios) != 0)
                throw new InvalidOperationException(terminal + ": errno " + Marshal.GetLastWin32Error());
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            return master;
        }
    }
}
