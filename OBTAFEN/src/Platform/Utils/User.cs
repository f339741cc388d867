/*
 * Holds one user's 80-byte record and converts it to and from a 160-character hex string. The
 * record holds a UTF-16 user name, a nibble-swapped password, eight permission flag bytes, four
 * random bytes and a four-byte XOR checksum. Setters write straight into the shared frame array,
 * so Calc (run by Fill() and ToString) must follow any change for the checksum to cover it. Check
 * verifies a record loaded with Fill(hexLine). IsAutoUser lives outside the frame and is neither
 * serialized nor copied.
 */
using System;
using System.Linq;
using System.Text;

namespace OBTAFEN.Platform.Utils
{
    /// <summary>
    /// 用户的页面权限类
    /// </summary>
    class User
    {
        /// <summary>
        /// Layout: bytes 0–31 user name, 32–63 password, 64–71 permission flags, 72–75 random,
        /// 76–79 checksum. SZUP also serves as the offset of the first flag byte.
        /// </summary>
        byte[] frame;
        Random r = new Random();
        const byte ZERO = 0;    // 空域填0

        // 各段长度与偏移量，符合《10.反向链测试平台 数据格式》中文档中对于其他文档结构的引用
        const int SZR = 8;      // 保留区长度
        const int SZU = 32;     // 用户名长度
        const int SZP = 32;     // 密码长度
        const int SZUP = 64;    // 保护页面权限配置长度
        const int SZPAD = 4;    // 补齐区长度
        const int SZCHK = 4;    // 校验和区长度
        const int IDXCHK = 76;  // 校验和偏移量

        const int LEN = 80;     // 整个用户数据的长度，验证命令有160Bytes,前80Bytes为验证用户格式，最后80Bytes为预留区


        internal static int FrameLen
        {
            get { return 160; }
        }

        public User()
        {
            frame = new byte[LEN];
            // Next(1, 255) excludes its upper bound, so each of these bytes is 1..254 and never
            // zero.
            frame[72] = (byte)r.Next(1, 255);
            frame[73] = (byte)r.Next(1, 255);
            frame[74] = (byte)r.Next(1, 255);
            frame[75] = (byte)r.Next(1, 255);

            // Clears name and password. Flag bytes 64–71 keep the zero from allocation, which
            // reads as disabled because only 0xaf counts as enabled.
            for (int i = 0; i < SZUP; i++)
            {
                frame[i] = ZERO;
            }
        }

        /// <summary>
        /// 保护页面权限配置
        /// </summary>
        public bool IsIMOrderEnable
        {
            get { return frame[SZUP] == 0xaf; }
            // Only 0xaf means enabled. False stores a random 1..174, since the upper bound 0xaf is
            // exclusive, so a disabled flag never equals 0xaf. The other seven flags repeat this
            // at offsets 65–71.
            set { frame[SZUP] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsFreqEnable
        {
            get { return frame[SZUP + 1] == 0xaf; }
            set { frame[SZUP + 1] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsBandEnable
        {
            get { return frame[SZUP + 2] == 0xaf; }
            set { frame[SZUP + 2] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsTXOutputEnable
        {
            get { return frame[SZUP + 3] == 0xaf; }
            set { frame[SZUP + 3] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsTXOffsetEnable
        {
            get { return frame[SZUP + 4] == 0xaf; }
            set { frame[SZUP + 4] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsRXOffsetEnable
        {
            get { return frame[SZUP + 5] == 0xaf; }
            set { frame[SZUP + 5] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsLoadReportEnable
        {
            get { return frame[SZUP + 6] == 0xaf; }
            set { frame[SZUP + 6] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        public bool IsSaveReportEnable
        {
            get { return frame[SZUP + 7] == 0xaf; }
            set { frame[SZUP + 7] = value ? (byte)0xaf : (byte)r.Next(1, 0xaf); }
        }

        /// <summary>
        /// Kept outside frame, so ToString, Fill and CopyFrom do not carry it.
        /// </summary>
        bool isAutoUser = false;
        public bool IsAutoUser
        {
            get { return isAutoUser; }
            set { isAutoUser = value; }
        }

        /// <summary>
        /// 读取或设置用户名
        /// </summary>
        public string UserName
        {

            get
            {
                // Decodes the 32 bytes as UTF-16LE, giving 16 chars, and cuts at the first NUL.
                // For "admin", bytes 0–9 hold the text and bytes 10–31 are zero, so "admin" comes
                // back.
                string txt = new string(Encoding.Unicode.GetChars(frame, 0, SZU));

                int idx = txt.IndexOf('\0');
                if (idx < 0)
                    return txt;

                return txt.Substring(0, idx);
            }

            set
            {
                // Null or empty leaves the stored name unchanged, so this setter cannot clear a
                // name.
                if (!string.IsNullOrEmpty(value))
                {
                    byte[] bs = Encoding.Unicode.GetBytes(value);
                    int len = bs.Length;
                    // Encodings longer than 32 bytes are cut with no NUL left, so the getter then
                    // returns all 16 chars.
                    len = len > SZU ? SZU : len;
                    for (int i = 0; i < len; i++)
                    {
                        frame[i] = bs[i];
                    }
                    for (int i = len; i < SZU; i++)
                    {
                        frame[i] = ZERO;
                    }
                }
            }
        }

        /// <summary>
        /// 读取或设置密码
        /// </summary>
        public string Password
        {
            get
            {
                byte[] bs = new byte[SZP];
                for (int i = 0; i < SZP; i++)
                {
                    // Swaps the nibbles back, e.g. stored 0x16 becomes 0x61. Zero bytes stay zero,
                    // so the padding still ends the string.
                    bs[i] = (byte)((frame[SZU + i] << 4 & 0xf0) | (frame[SZU + i] >> 4 & 0x0f));
                }

                string txt = new string(Encoding.Unicode.GetChars(bs, 0, SZP));

                int idx = txt.IndexOf('\0');
                if (idx < 0)
                    return txt;

                return txt.Substring(0, idx);
            }

            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    byte[] bs = Encoding.Unicode.GetBytes(value);
                    int len = bs.Length;
                    len = len > SZP ? SZP : len;
                    for (int i = 0; i < len; i++)
                    {
                        frame[i + 32] = bs[i];
                    }
                    for (int i = len; i < SZP; i++)
                    {
                        frame[i + 32] = ZERO;
                    }

                    // Swaps each password byte in place after copying; because SZU is 32,
                    // frame[SZU + i] is the byte just written at i + 32. For example, "a" encodes
                    // to 0x61, 0x00 and is stored as 0x16, 0x00.
                    for (int i = 0; i < SZP; i++)
                    {
                        frame[i + 32] = (byte)((frame[SZU + i] << 4 & 0xf0) | (frame[SZU + i] >> 4 & 0x0f));
                    }
                }
            }
        }

        /// <summary>
        /// 该用户是否管理员用户
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                // ToUpper makes the match case-insensitive, so "Admin" also counts.
                return UserName.ToUpper() == "ADMIN";
            }
        }

        /// <summary>
        /// 校验数据
        /// </summary>
        /// <returns>成功返回true</returns>
        public bool Check()
        {
            byte v;
            // 按页长为4Byte，循环计算校验和，返回最终结果
            byte[] chk = new byte[SZCHK];
            // Checksum byte p is the XOR of frame[p..75+p]. For p ≥ 1 that range includes stored
            // checksum bytes from 76 up to 75+p, so this matches only a frame whose checksum Calc
            // wrote in the same order. Any mismatch returns false.
            for (int p = 0; p < SZCHK; p++)
            {
                v = ZERO;
                for (int i = p; i < IDXCHK + p; i++)
                {
                    v ^= frame[i];
                }
                chk[p] = v;
            }

            // 判断校验和
            for (int i = 0; i < SZCHK; i++)
            {
                if (frame[IDXCHK + i] != chk[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 通过16进制字符串的形式读写用户数据
        /// </summary>
        /// <param name="hexLine">16进制字符串</param>
        public void Fill(string hexLine)
        {
            // Needs at least 160 hex digits, two per byte in either case. A shorter string makes
            // Substring throw, and non-hex text throws FormatException. The checksum is not
            // verified here; call Check afterwards.
            for (int i = 0; i < LEN; i++)
            {
                frame[i] = byte.Parse(hexLine.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// 填充数据到帧，如果要得到完整的帧数据，需先调用这个方法
        /// </summary>
        public void Fill()
        {
            // Call after any setter before reading the frame, or the checksum bytes still reflect
            // the old contents.
            Calc();
        }

        public void CopyFrom(User u)
        {
            // Copies all 80 bytes, including the checksum and random bytes, but not IsAutoUser. A
            // null u throws.
            for (int i = 0; i < frame.Length; i++)
            {
                frame[i] = u.frame[i];
            }
        }

        /// <summary>
        /// 获取可以写入的类容
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Recomputes the checksum first. Then x2 writes each of the 80 bytes as two lowercase
            // digits, giving 160 chars that Fill(string) can read back.
            Calc();

            for (int i = 0; i < LEN; i++)
            {
                sb.Append(string.Format("{0,2:x2}", frame[i]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// 判断用户名是否时一样的
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public bool IsSameUserName(User u)
        {
            // Null yields false. Otherwise the names are compared case-insensitively through
            // ToUpper.
            if (u == null)
                return false;
            return this.UserName.ToUpper() == u.UserName.ToUpper();
        }

        public bool IsSameUserName(string uname)
        {
            // Null or empty yields false, even when this user's name is also empty.
            if (string.IsNullOrEmpty(uname))
                return false;
            return this.UserName.ToUpper() == uname.ToUpper();
        }

        public bool IsSameUserName(string uname1, string uname2)
        {
            // Compares only the two arguments; this instance's name is not used.
            if (string.IsNullOrEmpty(uname1) || string.IsNullOrEmpty(uname2))
                return false;
            return uname1.ToUpper() == uname2.ToUpper();
        }

        private void Calc()
        {
            byte v;
            // 按页长为4Byte，循环计算校验和，返回最终结果
            for (int p = 0; p < SZCHK; p++)
            {
                v = ZERO;
                // Passes must run with p ascending because later sums read earlier results. For
                // example, p = 1 XORs bytes 1–76, including frame[76], which was just written by
                // pass 0.
                for (int i = p; i < IDXCHK + p; i++)
                {
                    v ^= frame[i];
                }
                frame[IDXCHK + p] = v;
            }

        }

    }
}
