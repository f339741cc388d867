// Stand-in for Windows Script Host's shell object (COM type library IWshRuntimeLibrary): the
// shortcut file itself. Windows' shell link format (.lnk, [MS-SHLLINK]) is written and read here:
// the header carries the icon index and window style; the description, working directory,
// arguments and icon file are Unicode strings; the target path sits in an environment-variable
// data block. Reading takes the strings back, past the ID list and link-info block that links made
// by Windows have.
using System;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    internal class ShellLink
    {
        private static readonly Guid LinkClsid = new Guid("00021401-0000-0000-C000-000000000046");
        private const int HeaderSize = 0x4C;
        private const int HasLinkTargetIDList = 0x1, HasLinkInfo = 0x2, HasName = 0x4, HasRelativePath = 0x8,
            HasWorkingDir = 0x10, HasArguments = 0x20, HasIconLocation = 0x40, IsUnicode = 0x80, HasExpString = 0x200;
        private const uint EnvironmentVariableDataBlock = 0xA0000001;
        private const int EnvironmentVariableDataSize = 0x314, MaxPath = 260;
        /// <summary>SW_SHOWNORMAL, the window style of a new shortcut.</summary>
        private const int ShowNormal = 1;

        internal string Target = "", Arguments = "", Description = "", WorkingDirectory = "", IconPath = "";
        internal int IconIndex, ShowCommand = ShowNormal;

        /// <summary>Takes "file,index" (or a plain file, index 0), as IWshShortcut.IconLocation does.</summary>
        internal void SetIconLocation(string location)
        {
            location = location ?? "";
            int comma = location.LastIndexOf(',');
            int index;
            if (comma >= 0 && int.TryParse(location.Substring(comma + 1), out index))
            {
                IconPath = location.Substring(0, comma);
                IconIndex = index;
            }
            else
            {
                IconPath = location;
                IconIndex = 0;
            }
        }

        /// <summary>
        /// This stub leaves the file attributes, times, size and hot key at zero and writes no ID
        /// list or link info, so the target is found only through the environment-variable block. A
        /// shortcut saved by Windows Script Host carries an ID list of its target.
        /// </summary>
        internal void Write(string path)
        {
            string target = Target ?? "";
            if (target.Length >= MaxPath)
            {
                throw new PathTooLongException("A shortcut's target path holds at most " + (MaxPath - 1) + " characters.");
            }
            string[] strings = { Description ?? "", WorkingDirectory ?? "", Arguments ?? "", IconPath ?? "" };
            int[] stringFlags = { HasName, HasWorkingDir, HasArguments, HasIconLocation };
            int flags = IsUnicode | (target.Length > 0 ? HasExpString : 0);
            for (int i = 0; i < strings.Length; i++)
            {
                if (strings[i].Length > ushort.MaxValue) throw new ArgumentException("A shortcut's text holds at most 65535 characters.");
                if (strings[i].Length > 0) flags |= stringFlags[i];
            }
            using (BinaryWriter w = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write)))
            {
                w.Write(HeaderSize);
                w.Write(LinkClsid.ToByteArray());
                w.Write(flags);
                w.Write(0);                             // file attributes
                w.Write(0L); w.Write(0L); w.Write(0L);  // creation, access, write times
                w.Write(0);                             // file size
                w.Write(IconIndex);
                w.Write(ShowCommand);
                w.Write((ushort)0);                     // hot key
                w.Write((ushort)0); w.Write(0); w.Write(0);
                foreach (string s in strings)
                {
                    if (s.Length == 0) continue;
                    w.Write((ushort)s.Length);
                    w.Write(Encoding.Unicode.GetBytes(s));
                }
                if (target.Length > 0)
                {
                    byte[] ansi = new byte[MaxPath], unicode = new byte[MaxPath * 2];
                    for (int i = 0; i < target.Length; i++) ansi[i] = target[i] < 0x80 ? (byte)target[i] : (byte)'?';
                    Encoding.Unicode.GetBytes(target, 0, target.Length, unicode, 0);
                    w.Write(EnvironmentVariableDataSize);
                    w.Write(EnvironmentVariableDataBlock);
                    w.Write(ansi);
                    w.Write(unicode);
                }
                w.Write(0);                             // terminal block
            }
        }

        /// <summary>
        /// In this stub Target stays empty after reading, because the environment-variable block
        /// that holds the path is not parsed. Windows Script Host's shortcut gives back the saved
        /// target path.
        /// </summary>
        internal static ShellLink Read(string path)
        {
            ShellLink link = new ShellLink();
            using (BinaryReader r = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                if (r.BaseStream.Length < HeaderSize || r.ReadInt32() != HeaderSize || new Guid(r.ReadBytes(16)) != LinkClsid)
                {
                    throw new InvalidDataException(path + " is not a shortcut file.");
                }
                int flags = r.ReadInt32();
                r.ReadBytes(4 + 24 + 4);                // attributes, times, file size
                link.IconIndex = r.ReadInt32();
                link.ShowCommand = r.ReadInt32();
                r.ReadBytes(12);                        // hot key, reserved
                if ((flags & HasLinkTargetIDList) != 0)
                {
                    r.ReadBytes(r.ReadUInt16());
                }
                if ((flags & HasLinkInfo) != 0)
                {
                    r.ReadBytes(r.ReadInt32() - 4);
                }
                bool unicode = (flags & IsUnicode) != 0;
                if ((flags & HasName) != 0) link.Description = ReadString(r, unicode);
                if ((flags & HasRelativePath) != 0) ReadString(r, unicode);
                if ((flags & HasWorkingDir) != 0) link.WorkingDirectory = ReadString(r, unicode);
                if ((flags & HasArguments) != 0) link.Arguments = ReadString(r, unicode);
                if ((flags & HasIconLocation) != 0) link.IconPath = ReadString(r, unicode);
            }
            return link;
        }

        private static string ReadString(BinaryReader r, bool unicode)
        {
            int count = r.ReadUInt16();
            return unicode ? Encoding.Unicode.GetString(r.ReadBytes(count * 2)) : Encoding.Default.GetString(r.ReadBytes(count));
        }
    }
}
