/*
 * Declares the Windows Script Host shortcut object as a COM interface, so managed code can read
 * and set a shortcut's target, arguments, icon, working directory, description and window style,
 * then call Save to write it. Each accessor is bound by its dispatch ID, and strings are marshaled
 * as BSTR.
 */
namespace IWshRuntimeLibrary
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Guid must match the COM interface's IID. TypeIdentifier lets the runtime treat this
    /// declaration as equivalent to other declarations of the same interface.
    /// </summary>
    [ComImport, Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B"), TypeIdentifier, DefaultMember("FullName")]
    public interface IWshShortcut
    {
        string Arguments { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3e8)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x3e8)] set; }
        string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3e9)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x3e9)] set; }
        string IconLocation { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3eb)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x3eb)] set; }
        string TargetPath { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3ed)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x3ed)] set; }
        int WindowStyle { [DispId(0x3ee)] get; [param: In] [DispId(0x3ee)] set; }
        string WorkingDirectory { [return: MarshalAs(UnmanagedType.BStr)] [DispId(0x3ef)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0x3ef)] set; }
        /// <summary>
        /// Property changes take effect on disk only after Save is called.
        /// </summary>
        [DispId(0x7d1)]
        void Save();
    }
}
