// Stand-in for Windows Script Host's shell object (WScript.Shell, COM type library
// IWshRuntimeLibrary), of which the installer uses CreateShortcut. The shortcut object it returns
// is reached the way COM reaches it: the caller casts it to its own declaration of IWshShortcut
// (an interface identified by its GUID) and each call arrives by the DispId of that declaration.
// The installer sets the shortcut's fields and reads back only its Description.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace IWshRuntimeLibrary
{
    public class WshShell
    {
        /// <summary>
        /// The shortcut at PathLink: read from the file when it exists, else a new one that Save
        /// will write there. The result can be cast to any interface with IWshShortcut's GUID.
        /// </summary>
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink).GetTransparentProxy();
        }
    }

    /// <summary>
    /// The shortcut object. A transparent proxy stands for it, so that it casts to the caller's
    /// own IWshShortcut declaration, which this assembly cannot know as a type; calls are routed
    /// by DispId, as through IDispatch.
    /// </summary>
    internal class WshShortcut : RealProxy, IRemotingTypeInfo
    {
        private static readonly Guid IID_IWshShortcut = new Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B");
        private const int DispArguments = 0x3e8, DispDescription = 0x3e9, DispIconLocation = 0x3eb,
            DispTargetPath = 0x3ed, DispWindowStyle = 0x3ee, DispWorkingDirectory = 0x3ef, DispSave = 0x7d1;
        /// <summary>DISP_E_MEMBERNOTFOUND, what IDispatch answers for an unknown DispId.</summary>
        private const int DispMemberNotFound = unchecked((int)0x80020003);

        private readonly string fullName;
        private readonly ShellLink link;

        internal WshShortcut(string pathLink) : base(typeof(MarshalByRefObject))
        {
            fullName = Path.GetFullPath(pathLink);
            link = File.Exists(fullName) ? ShellLink.Read(fullName) : new ShellLink();
        }

        public string TypeName { get; set; } = "IWshRuntimeLibrary.IWshShortcut";

        /// <summary>Like QueryInterface: the object is an IWshShortcut whatever assembly declares it.</summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInterface && fromType.GUID == IID_IWshShortcut;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            DispIdAttribute dispId = (DispIdAttribute)Attribute.GetCustomAttribute(call.MethodBase, typeof(DispIdAttribute));
            bool set = call.MethodName.StartsWith("set_", StringComparison.Ordinal);
            object value = set ? call.InArgs[0] : null;
            object result = null;
            try
            {
                switch (dispId == null ? 0 : dispId.Value)
                {
                    case DispArguments when set:
                        link.Arguments = (string)value;
                        break;
                    case DispDescription:
                        if (set) link.Description = (string)value; else result = link.Description;
                        break;
                    case DispIconLocation when set:
                        link.SetIconLocation((string)value);
                        break;
                    case DispTargetPath when set:
                        link.Target = (string)value;
                        break;
                    case DispWindowStyle when set:
                        link.ShowCommand = (int)value;
                        break;
                    case DispWorkingDirectory when set:
                        link.WorkingDirectory = (string)value;
                        break;
                    case DispSave:
                        link.Write(fullName);
                        break;
                    default:
                        throw new COMException("Member not found: " + call.MethodName, DispMemberNotFound);
                }
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
