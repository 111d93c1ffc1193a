/*
 * Ties each native library pointer to a managed object that owns its own PowerShell instance, so
 * the native-style entry points can reach that object by pointer. Create adds an entry to a
 * process-wide sorted map keyed by pointer address, and the other entry points look the pointer up
 * while holding a lock on that map. The map exists only after the first Create, so Create must
 * come before This or Destroy. Destroy frees the stored native exception text, removes the entry
 * and disposes its PowerShell instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PowerShell
{
    internal struct CPSCmdLib
    {
    }

    internal struct IUnknown
    {
    }

    internal static class PSCommandFunctions
    {
        internal static unsafe CPSCmdLib* CreateCommand(CPSCmdLib* pLibrary)
        {
            // Registers the managed object for this pointer; the same pointer is returned and
            // serves as the handle for every later call.
            CPSLibraryImpl.Create(pLibrary);
            return pLibrary;
        }

        internal static unsafe void DestroyCommand(CPSCmdLib* pLibrary)
        {
            CPSLibraryImpl.Destroy(pLibrary);
        }

        internal static unsafe char* GetException(CPSCmdLib* pLibrary)
        {
            return CPSLibraryImpl.This(pLibrary).Exception();
        }

        internal static unsafe void StopAsyncCommand(CPSCmdLib* pLibrary)
        {
            CPSLibraryImpl.This(pLibrary).StopAsyncCommand();
        }

        internal static bool LessThan(CPSLibraryPtr left, CPSLibraryPtr right)
        {
            return left.op_LessThan(right);
        }
    }

    internal sealed class CPSLibraryPtrComparer : IComparer<CPSLibraryPtr>
    {
        public int Compare(CPSLibraryPtr left, CPSLibraryPtr right)
        {
            // Builds a three-way result from two less-than tests; when the addresses are equal
            // neither test holds and 0 is returned, so the map treats the same pointer as the same
            // key.
            if (PSCommandFunctions.LessThan(left, right))
            {
                return -1;
            }
            if (PSCommandFunctions.LessThan(right, left))
            {
                return 1;
            }
            return 0;
        }
    }

    internal partial class CPSLibraryImpl : IDisposable
    {
        private System.Management.Automation.PowerShell m_ps;
        private unsafe IUnknown* m_punkConsole;
        private unsafe char* m_pszException;

        /// <summary>
        /// Shared by all instances and left null until the first Create installs it.
        /// </summary>
        private static SortedDictionary<CPSLibraryPtr, CPSLibraryImpl> m_mapImpl = null;

        /// <summary>
        /// Releases the exception text with the C runtime free, so that text must come from the
        /// same runtime's allocator.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe void DeleteNative(void* p);

        public unsafe CPSLibraryImpl()
        {
            m_punkConsole = null;
            m_pszException = null;
            m_ps = System.Management.Automation.PowerShell.Create();
        }

        public static unsafe void Create(CPSCmdLib* pLibrary)
        {
            if (m_mapImpl == null)
            {
                // Installs the map only if it is still null, so threads racing through the first
                // Create all lock the same instance and the losing dictionary is dropped.
                System.Threading.Interlocked.CompareExchange(ref m_mapImpl, new SortedDictionary<CPSLibraryPtr, CPSLibraryImpl>(new CPSLibraryPtrComparer()), null);
            }
            lock (m_mapImpl)
            {
                CPSLibraryPtr libraryPtr = new CPSLibraryPtr(pLibrary);
                CPSLibraryImpl impl = new CPSLibraryImpl();
                // A repeated Create for the same pointer keeps the existing entry.
                if (!m_mapImpl.ContainsKey(libraryPtr))
                {
                    m_mapImpl.Add(libraryPtr, impl);
                }
            }
        }

        public static unsafe void Destroy(CPSCmdLib* pLibrary)
        {
            lock (m_mapImpl)
            {
                CPSLibraryPtr libraryPtr = new CPSLibraryPtr(pLibrary);
                CPSLibraryImpl impl;
                // Frees the native exception text before the entry goes away, and clears the field
                // so it is not freed a second time.
                if (m_mapImpl.TryGetValue(libraryPtr, out impl) && impl.m_pszException != null)
                {
                    DeleteNative(impl.m_pszException);
                    impl.m_pszException = null;
                }
                // Remove succeeds only when the key was found, so impl here is the object that
                // TryGetValue returned.
                if (m_mapImpl.Remove(libraryPtr))
                {
                    impl.Dispose();
                }
            }
        }

        public static unsafe CPSLibraryImpl This(CPSCmdLib* pLibrary)
        {
            lock (m_mapImpl)
            {
                CPSLibraryPtr libraryPtr = new CPSLibraryPtr(pLibrary);
                CPSLibraryImpl impl;
                if (m_mapImpl.TryGetValue(libraryPtr, out impl))
                {
                    return impl;
                }
                else
                {
                    // A pointer that was never registered yields null.
                    return null;
                }
            }
        }

        public unsafe char* Exception()
        {
            return m_pszException;
        }

        public void StopAsyncCommand()
        {
            // Stops whatever is running on this object's PowerShell instance.
            m_ps.Stop();
        }

        private void ReleaseInstance()
        {
            m_ps.Dispose();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path releases the PowerShell instance; otherwise nothing is
            // freed.
            if (disposing)
            {
                ReleaseInstance();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
