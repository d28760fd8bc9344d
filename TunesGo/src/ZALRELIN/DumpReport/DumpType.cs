/*
 * Bit flags choosing what a memory dump contains; each member is one bit, so options combine with
 * OR, and Normal (0) adds none.
 */
using System;

namespace ZALRELIN.DumpReport
{
    [Flags]
    internal enum DumpType : uint
    {
        Normal = 0,
        WithDataSegs = 1,
        WithFullMemory = 2,
        WithHandleData = 4,
        FilterMemory = 8,
        ScanMemory = 0x10,
        WithUnloadedModules = 0x20,
        WithIndirectlyReferencedMemory = 0x40,
        FilterModulePaths = 0x80,
        WithProcessThreadData = 0x100,
        WithPrivateReadWriteMemory = 0x200,
        WithoutOptionalData = 0x400,
        WithFullMemoryInfo = 0x800,
        WithThreadInfo = 0x1000,
        WithCodeSegs = 0x2000,
        WithoutAuxiliaryState = 0x4000,
        WithFullAuxiliaryState = 0x8000,
        WithPrivateWriteCopyMemory = 0x10000,
        IgnoreInaccessibleMemory = 0x20000,
        /// <summary>
        /// Every defined bit ORed together: bits 0 through 17 give 0x3ffff, the top flag being
        /// IgnoreInaccessibleMemory at 0x20000, so a value with any bit outside this mask is not a
        /// defined combination.
        /// </summary>
        ValidTypeFlags = 0x3ffff
    }
}
