/*
 * Builds report file names from a rule string in which %-tokens stand for band, measurement
 * solution, order, sweep type, the current date and time, and eight sequence counters. Set(band,
 * solu, order, sweep) stores the text for the keyword tokens, Set() or Set(string) seed the
 * counters, and Next, NextCP or MNext produce a name while advancing one counter. ToString writes
 * the counters as a comma list that Set(string) reads back. Every generated name is cut to 60
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;


namespace OBTAFEN.Platform.Classes
{
    /// <summary>
    /// 方法：
    /// 重置：Reset(path) , 规则统一Set()
    /// 设置：Set() , 规则统一Set(band, solu, order, sweep)
    /// 递增：Next(rule)
    /// 输出：ToString()
    /// %B 波段：band 
    /// %C、%P(供报告生成自动名字用）机器序列号[机器名]、端口[L/R]
    /// %D 日期：2013-05-14
    /// %O 指令：TX PIM / RX PIM / DTF
    /// %R Measurement Solution：IL / RL 和 IL / RL / PIM
    /// %S Sweep Type：2Tone / Freq Sweep / RX Spectrum (Time可删除)
    /// %T 时间：12 20 30
    /// %2 %3...%9 序号(同号同增）
    /// %% 百分号% （系统将Reserved）
    /// *可自由混搭和排序，如文件名：%B-%R-%D_%S-%O_%2
    /// 使用示例
    /// RptFNGenerator fn = new RptFNGenerator();
    /// fn.Set();//随机每一级序码
    /// 或
    /// fn.Set("182,817");//从Table或文件加载该字符串后调用
    /// string fn1=fn.Next(@"C:\user\Report\%D_%O_%R_%S(%2)");//生成报告图片时，调用，规则可变化
    /// </summary>
    class RptFNGenerator
    {
        /// <summary>
        /// seeds[k] is the next number for %(k+2) and is printed with k+2 digits, so seeds[0]
        /// serves %2 with two digits and seeds[7] serves %9 with nine.
        /// </summary>
        uint[] seeds = new uint[8] { 0,0,0,0,0,0,0,0 };//0~7级对应%2,%3,..%9
        List<string> NWildcards = new List<string> { "%2", "%3", "%4", "%5", "%6", "%7", "%8", "%9"};
        List<string> Wildcards = new List<string> { 
        "%%",
        "%2", "%3", "%4", "%5", "%6", "%7", "%8","%9",//数字
        "%B","%D","%O","%R","%S","%T",//其它关键词
        "%C", "%P"//供客户生成PDF报告时调用(此规则存在时，不会递增数字)
        };

        string _R;
        string _S;
        string _O;
        string _B;
        const int ML = 60;//Maximum Length of LMT
        string R { get { return _R; } }
        string S { get { return _S; } }
        string O { get { return _O; } }
        string B { get { return _B; } }
        /// <summary>
        /// Date and time are read when the token is expanded, formatted as yyyy-MM-dd and HH mm ss.
        /// </summary>
        string D { get { return String.Format("{0:yyyy-MM-dd}", DateTime.Now); } }
        string T { get { return String.Format("{0:HH mm ss}", DateTime.Now); } }

        string WildcardsFrom(string str)
        {
            // Matching is case-insensitive, so "%b" comes back as "%B"; an unknown token yields an
            // empty string.
            string q=str.ToUpper(CultureInfo.InvariantCulture);
            if (Wildcards.Contains(q))
                return q;
            return "";
        }
        /// <summary>
        /// 重置(规则不变)
        /// </summary>
        internal void Set()
        {
            Random r = new Random();
            for (int i = 0; i < seeds.Length; i++)
                seeds[i] = (UInt32)r.Next(0, (int)Math.Pow(10, i + 2)); //两位，三位，四位
        }
        /// <summary>
        /// 重置[接Database,Transport]
        /// </summary>
        /// <param name="ss"></param>
        internal void Set(string ss)
        {
            try
            {
                // Values fill the counters from index 0, leaving later counters unchanged when
                // fewer than eight are given; more than eight, or a non-numeric entry, throws.
                string[] v = ss.Split(',');
                for (int i = 0; i < v.Length; i++)
                {
                    seeds[i] = UInt32.Parse(v[i]);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 重置规则
        /// </summary>
        internal void Set(string band,string solu, string order,string sweep)
        {
            _R = solu;
            _S = sweep;
            _O = order;
            _B = band;
        }
        /// <summary>
        /// 给文件夹加时间戳，给所有编号置0
        /// </summary>
        /// <param name="path"></param>
        internal void Reset(string path)
        {
            try
            {
                // The folder is moved aside to a timestamped sibling, recreated empty, and the old
                // contents are then moved inside it under the timestamp name; a directory cannot
                // be moved into itself, so the detour is needed.
                string fnPath = String.Format("{0:yyyy-MM-dd hh mm ss fff}", DateTime.Now);
                string path2 = Directory.GetParent(path) + "\\" + fnPath;
                Directory.Move(path, path2);
                Directory.CreateDirectory(path);
                Directory.Move(path2, path + "\\" + fnPath);
                for (int i = 0; i < seeds.Length; i++)
                    seeds[i] = 0;
            }
            catch (IOException)
            {
                throw;
            }
        }

        /// <summary>
        /// 没有“保存规则”的场合：当前文件名（不含路径、扩展名）最后一个“_”之后的序号递增
        /// HINT: 文件名不要包含“%”
        /// </summary>
        /// <param name="fnNotExt">当前文件名，不含扩展名</param>
        /// <returns>新文件名[MAX 60长度] </returns>
        internal string MNext(string fnNotExt)
        {
            // The number of characters after the last '_' picks the counter: "abc_05" has two, so
            // the next %2 value replaces "05". Without '_' the whole name counts and firstPart is
            // empty; a count outside 2 to 9 has no counter and throws.
            int i = fnNotExt.LastIndexOf('_');
            string firstPart = fnNotExt.Substring(0, i+1);//Include "_"
            int n = fnNotExt.Length - i-1;
            string fnNew = firstPart + NextID("%" + n);//"%2","%3"...
            if (fnNew.Length > ML)
                return fnNew.Substring(0, ML);
            return fnNew;
        }

        /// <summary>
        /// 根据规则，取得最新的文件名，不含扩展名
        /// </summary>
        /// <returns>规则返回后的文件名(不含扩展名)[MAX 60长度]</returns>
        internal string Next(string rule)
        {
            string fnNew = Parse(rule);
            if (fnNew.Length > ML)
                return fnNew.Substring(0, ML);
            return fnNew;
        }
        /// <summary>
        /// 调用该函数后，%C 和　%P替换为sn和portNum
        /// </summary>
        /// <returns></returns>
        internal string NextCP(string rule,string sn,string portNum)
        {
            string fnNew =null;
            // Only when the rule has %C or %P is the automatic trailing number left out; Parse
            // emits those tokens as literal "%C" and "%P", which the Replace calls turn into the
            // serial number and port.
            string ruleUpper = rule.ToUpper();
            if (ruleUpper.Contains("%C") || ruleUpper.Contains("%P"))
            {
                fnNew = Parse(rule, false);
                fnNew = fnNew.Replace("%C", sn).Replace("%P", portNum);
            }
            else
            {
                fnNew = Parse(rule);
            }
            if (fnNew.Length > ML)
                return fnNew.Substring(0, ML);
            return fnNew;
         }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(seeds[0]);
            for (int i = 1; i < seeds.Length; i++)
            {
                sb.Append("," + seeds[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// 058008008是允许的
        /// </summary>
        /// <param name="NStr"></param>
        /// <returns></returns>
        private string NextID(string NStr)
        {
            // With seeds[0] = 99, %2 returns "99" and stores 100. The next %2 call finds 100 above
            // 99, moves to seeds[1], returns it with three digits and increments that counter
            // instead, so a full counter hands over to the next wider one. At %9 the loop stops
            // and the value is not bounded.
            int idx = Int32.Parse(NStr.Substring(1)) - 2;
            UInt32 value = seeds[idx];
            for (UInt32 maxValue = (UInt32)Math.Pow(10, idx+2) - 1; value > maxValue && idx < seeds.Length - 1; idx++, value = seeds[idx], maxValue = (uint)Math.Pow(10, idx + 2) - 1) ;
            seeds[idx] = value + 1;
            return value.ToString().PadLeft(idx + 2, '0');
        }

        private string ValueOf(string  WStr)
        {
            string v="";
            switch (WStr)
            {
                case "%B" :
                    v = B;
                    break;
                case "%D" :
                    v = D;
                    break;
                case "%O":
                    v = O;
                    break;
                case "%R":
                    v = R;
                    break;
                case "%S":
                    v = S;
                    break;
                case "%T":
                    v = T;
                    break;
                case "%C":
                    v = "%C";
                    break;
                case "%P":
                    v = "%P";
                    break;

                case "%%":
                    v = "%";
                    break;
                default:
                    break;
            }
             return v;
        }

        /// <summary>
        /// 不递归
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        private string Parse(string pattern)
        {
            return Parse(pattern, true);
        }
        private string Parse(string pattern, bool defNum)
        {

            char ch;
            int i = 0;
            string wStr,vStr;
            StringBuilder sStr = new StringBuilder();
            StringBuilder rStr = new StringBuilder();
            List<string> wList = new List<string>();
            Queue<string> qList = new Queue<string>();

            while (i < pattern.Length)
            {

                // getchar
                ch = pattern[i++];

                // A '%' starts a two-character token; the next character completes it before it is
                // checked against the wildcard list.
                if (sStr.Length > 0)
                {
                    sStr.Append(ch);
                    if (sStr.Length == 2)//完整取一个%号和字符
                    {
                        wStr = sStr.ToString();
                        vStr = WildcardsFrom(wStr);
                        if (String.IsNullOrWhiteSpace(vStr))
                        {
                            // Unknown tokens such as "%x" are copied through unchanged.
                            rStr.Append(wStr);
                        }
                        else if (NWildcards.Contains(vStr))//%2~%9
                        {
                            // Sequence tokens are not written in place; they are collected and
                            // handled after the scan.
                            qList.Enqueue(vStr);
                        }
                        else
                        {
                            // Each keyword token is expanded only at its first occurrence; later
                            // repeats, including a second "%%", are dropped.
                            if (!wList.Contains(vStr))//只增加，不递归
                            {
                                rStr.Append(ValueOf(vStr));
                                wList.Add(vStr);
                            }
                        }
                        sStr.Clear();
                    }
                }
                else if (ch == '%')
                {
                    sStr.Append(ch);
                    continue;
                }
                else
                {
                    rStr.Append(ch);
                }
            }//while end

            // A trailing '%' with no following character is kept as is.
            if (sStr.Length > 0)//#standalone %
                rStr.Append(sStr.ToString());
            
            // Only the first sequence token is used, appended at the end after "_": rule "%B_%2"
            // with band "B1" and seeds[0] = 7 gives "B1__07". Without one, a six-digit %6 number
            // is added unless defNum is false.
            if (qList.Count > 0)
            {
                rStr.Append("_"+NextID(qList.Dequeue()));
            }
            else if(defNum)
            {
                rStr.Append("_" + NextID("%6"));//自动添加%6
            }
            return rStr.ToString();
        }
    }//end of class
}
