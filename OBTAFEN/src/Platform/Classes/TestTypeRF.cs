/*
 * Maps sweep types to the text used in data files and in file name suffixes and to their test task
 * types. It also decides how equipment catalog, measurement solution and multi-sweep mode combine
 * into the description, scan key and solution used for tests and reports.
 */
using System;
using System.Collections.Generic;
using OBTAFEN.Platform.BasicData;

namespace OBTAFEN.Platform.Classes
{
    public class SweepTypeMap
    {
        /// <summary>
        /// fromstr and fromstr2 must stay exact inverses of tostr and tostr2; indexing any of these
        /// with a sweep type or text not listed throws KeyNotFoundException.
        /// </summary>
        internal static Dictionary<SweepType, string> tostr = new Dictionary<SweepType, string>
        {
           { SweepType.PIM_TIME,"2Tone" },
           { SweepType.PIM_FREQ, "Freq Sweep" }, 
           { SweepType.PIM_NOISE,"RX Spectrum" }
        };//数据文件里的Sweep Type,PRINERIX-5000工程 数据文件格式定义.doc
        internal static Dictionary<string, SweepType> fromstr = new Dictionary<string,SweepType>
        {
           {  "2Tone", SweepType.PIM_TIME}, 
           { "Freq Sweep", SweepType.PIM_FREQ}, 
           { "RX Spectrum",SweepType.PIM_NOISE}
        };
        /// <summary>
        /// Lower-case variants used as file name suffixes, distinct from the data-file texts above.
        /// </summary>
        public static Dictionary<SweepType, string> tostr2 = new Dictionary<SweepType, string>
        {
           { SweepType.PIM_TIME,"2tone" },
           { SweepType.PIM_FREQ, "freq" }, 
           { SweepType.PIM_NOISE,"noise" }
        };//文件名后缀
        internal static Dictionary<SweepType, TaskType> toTaskType = new Dictionary<SweepType, TaskType>
        {
           { SweepType.PIM_TIME,TaskType.PIM_TIME },
           { SweepType.PIM_FREQ,TaskType.PIM_FREQ  }, 
           { SweepType.PIM_NOISE,TaskType.PIM_NOISE }
        };//扫描类型对应的测试任务
        public static Dictionary<string, SweepType> fromstr2 = new Dictionary<string, SweepType>
        {
           {  "2tone", SweepType.PIM_TIME}, 
           { "freq", SweepType.PIM_FREQ}, 
           { "noise",SweepType.PIM_NOISE }
        };
    }
    internal class EquipCatalogTR//TR: The rule of Test|Report  规则的统一处理(Run-time,可变)
    {
        /// <summary>
        /// Multi-sweep mode always uses the solution name; DeskExt, DeskExtR and RackR collapse to
        /// REFLECT, RackT keeps the solution, and any other catalog gets a port label, port1 for
        /// REFLECT and port2 for every other solution.
        /// </summary>
        public static string getDescFrom(EquipCatalog catalog, MeasureSolution solution, bool isMSweep)
        {
            if (isMSweep)
                return solution.ToString();
            if (catalog == EquipCatalog.DeskExt || catalog == EquipCatalog.DeskExtR || catalog == EquipCatalog.RackR)
                return MeasureSolution.REFLECT.ToString();
            if (catalog == EquipCatalog.RackT)
                return solution.ToString();
            if (solution == MeasureSolution.REFLECT)
                return "REFLECT-port1";
            return "REFLECT-port2";
        }
        /// <summary>
        /// 暂时不关注扫描类型
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="solution"></param>
        /// <param name="isMSweep"></param>
        /// <returns>扫描用的Key</returns>
        public static string getKeyFrom(EquipCatalog catalog, MeasureSolution solution,bool isMSweep)
        {
            // Same branching as getDescFrom, but the port-specific cases yield "REFLECTL" and
            // "REFLECTR" as scan keys.
            if (isMSweep)
                return solution.ToString();//只看Solution类型
            if (catalog == EquipCatalog.DeskExt || catalog == EquipCatalog.DeskExtR || catalog == EquipCatalog.RackR)
                return MeasureSolution.REFLECT.ToString();
            if (catalog == EquipCatalog.RackT)
                return solution.ToString();
            if (solution == MeasureSolution.REFLECT)
                return "REFLECTL"; 
            return "REFLECTR";
        }
        /// <summary>
        /// 部分机型统一为REFLECT
        /// </summary>
        /// <param name="catalog"></param>
        /// <param name="solution"></param>
        /// <returns></returns>
        public static MeasureSolution getSolutionFrom(EquipCatalog catalog, MeasureSolution solution, bool isMSweep)
        {
            if (isMSweep)
                return solution;
            if (catalog == EquipCatalog.DeskExt || catalog == EquipCatalog.DeskExtR || catalog == EquipCatalog.RackR)
                return MeasureSolution.REFLECT;
            return solution;
        }
        /// <summary>
        /// getSolutionFrom only collapses the three reflect-only catalogs; reports instead keep the
        /// solution only in multi-sweep mode or for RackT and use REFLECT for every other catalog.
        /// </summary>
        public static MeasureSolution getSolutionForReportFrom(EquipCatalog catalog, MeasureSolution solution, bool isMSweep)
        {
            if (isMSweep)
                return solution;
            if (catalog==EquipCatalog.RackT)
                return solution;
            return MeasureSolution.REFLECT;
        }
    }
}
