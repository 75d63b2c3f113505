namespace IxnoTec.Core.Models
{
    using System.Runtime.InteropServices;

    public static class MemoryHelper
    {
        // Estructura que devuelve nativamente el sistema operativo con las estadísticas de memoria
        public struct MEMORYSTATUSEX
        {
            /// <summary>
            /// Field order and types must match the native layout exactly, because the struct is
            /// passed by reference to native code.
            /// </summary>
            public uint dwLength;
            public uint dwMemoryLoad;        // Memoria física ocupada en % (0 a 100)
            public ulong ullTotalPhys;       // Bytes totales de memoria RAM
            public ulong ullAvailPhys;       // Bytes disponibles de memoria RAM
            public ulong ullTotalPageFile;   // Bytes totales del archivo de paginación
            public ulong ullAvailPageFile;   // Bytes disponibles del archivo de paginación
            public ulong ullTotalVirtual;    // Bytes totales del espacio virtual
            public ulong ullAvailVirtual;    // Bytes disponibles del espacio virtual
            public ulong ullAvailExtendedVirtual;
        }

        // Llamada nativa a Kernel32.dll
        [DllImport("kernel32.dll", EntryPoint = "GlobalMemoryStatusEx")]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// Windows only, since it binds to kernel32.dll; elsewhere the call throws at runtime.
        /// </summary>
        public static MEMORYSTATUSEX GetMemoryStatus()
        {
            MEMORYSTATUSEX memStatus = new MEMORYSTATUSEX();
            // IMPORTANTE: Windows exige que configures cuál es el tamaño de la propia estructura antes de llamarla
            memStatus.dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));

            // The return value is ignored, so on failure the caller gets the zeroed fields with
            // only dwLength set.
            GlobalMemoryStatusEx(ref memStatus);
            return memStatus;
        }
    }
}
