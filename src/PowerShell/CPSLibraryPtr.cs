/*
 * Wraps a native library pointer as an IntPtr so it can be copied, reassigned and ordered by
 * address, which makes it usable as a key in a sorted collection.
 */
using System;

namespace PowerShell
{
    internal partial class CPSLibraryPtr
    {
        private IntPtr m_value;

        public unsafe CPSLibraryPtr(CPSCmdLib* pLibrary)
        {
            m_value = (IntPtr)pLibrary;
        }

        public CPSLibraryPtr(CPSLibraryPtr right)
        {
            // construct by assigning right
            m_value = right.m_value;
        }

        /// <summary>
        /// Returns this so that assignments can be chained.
        /// </summary>
        public CPSLibraryPtr op_Assign(CPSLibraryPtr right)
        {
            m_value = right.m_value;
            return this;
        }

        public bool op_LessThan(CPSLibraryPtr right)
        {
            // test if this precedes right in collation order
            return m_value.ToInt64() < right.m_value.ToInt64();
        }
    }
}
