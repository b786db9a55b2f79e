/*
 * Runs a job from the command line. Job parses the XML file and creates each tool by reflection
 * from a fixed list of assemblies, in document order. It registers each tool in its toolInst table
 * by name, initializes it and lets it read its own element. Program then runs the tools in that
 * order and prints a text report. It can also open one tool's property dialog, open the result
 * window and write the job back to a file. A single HSDatabase is handed to every tool constructor
 * that takes one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BelnoTor.ToolBase;
using HSCLASSLIBRARYLib;

namespace BelnoTor.ToolHost
{
    /// <summary>
    /// The start: does the workflow program's part and no more. Reads a job file (one element per tool in
    /// run order, the element named by the tool's class, its Name attribute naming the tool, the rest read
    /// by the tool's own LoadParameters), creates and registers the tools, runs them and prints their results.
    /// </summary>
    public class Job
    {
        /// <summary>
        /// Create passes this one database to every tool constructor parameter of type HSDatabase.
        /// </summary>
        private readonly HSDatabase database = new HSDatabase();
        public readonly List<DvTsBase> Tools = new List<DvTsBase>();
        private readonly XmlDocument doc = new XmlDocument();
        /// <summary>
        /// Create searches these assemblies for a tool class in this order.
        /// </summary>
        private static readonly string[] ToolAssemblies = { "ParticularTool", "DvCircleII", "DvFitCircle", "Camera" };

        public Job(string jobFile)
        {
            // Made absolute so the folder taken below stays correct after the current directory is
            // changed.
            jobFile = Path.GetFullPath(jobFile);
            doc.Load(jobFile);
            DvTsBase.sFilePath = Path.GetDirectoryName(jobFile);
            // Relative image and model paths of the job are relative to the job's folder.
            Directory.SetCurrentDirectory(DvTsBase.sFilePath);
            foreach (XmlElement el in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                DvTsBase tool = Create(el.Name, new ToolProperty(el.GetAttribute("Name")));
                // The table is cleared once, through the first tool, before any tool of this job
                // registers. A later tool with the same name replaces the earlier entry in the
                // table, but both stay in Tools.
                if (Tools.Count == 0) { tool.toolInst.Clear(); }
                tool.toolInst[tool.Name] = tool;
                Tools.Add(tool);
                tool.InitializeAddTool();
                tool.LoadParameters(el);
            }
        }

        private DvTsBase Create(string className, ToolProperty pty)
        {
            // Select and SelectMany are lazy, so assemblies load one by one in list order. The
            // scan stops at the first type with the class name that derives from DvTsBase, so a
            // later assembly loads only when the earlier ones lack the class.
            Type type = ToolAssemblies.Select(Assembly.Load).SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == className && typeof(DvTsBase).IsAssignableFrom(t));
            if (type == null) { throw new ArgumentException("unknown tool class " + className); }
            // Only the first constructor is used. Its parameters are filled by type: an HSDatabase
            // parameter gets the shared database and any other parameter gets pty. For example,
            // (ToolProperty, HSDatabase) receives (pty, database).
            ConstructorInfo ctor = type.GetConstructors()[0];
            object[] args = ctor.GetParameters().Select(p => p.ParameterType == typeof(HSDatabase) ? (object)database : pty).ToArray();
            return (DvTsBase)ctor.Invoke(args);
        }

        /// <summary>
        /// First throws InvalidOperationException when no tool has the name. With duplicate names,
        /// the first in run order is returned.
        /// </summary>
        public DvTsBase this[string name] { get { return Tools.First(t => t.Name == name); } }

        public void Run()
        {
            // Each tool runs once, strictly in job order.
            foreach (DvTsBase tool in Tools) { tool.Execute(); }
        }

        /// <summary>Writes the job back through each tool's SaveParameters.</summary>
        public void Save(string file)
        {
            XmlDocument outDoc = new XmlDocument();
            // The root keeps the loaded document's root name. Each tool becomes an element named
            // by its class, with its Name attribute, which is the shape the constructor reads
            // back.
            XmlElement root = outDoc.CreateElement(doc.DocumentElement.Name);
            outDoc.AppendChild(root);
            foreach (DvTsBase tool in Tools)
            {
                XmlElement el = outDoc.CreateElement(tool.GetType().Name);
                el.SetAttribute("Name", tool.Name);
                tool.SaveParameters(el);
                root.AppendChild(el);
            }
            outDoc.Save(file);
        }

        /// <summary>
        /// Recursive and checked in this order: a dictionary prints as [key: value; ...], an
        /// ImageKey as view/name and size, an array as {a, b}, and anything else through ToString.
        /// For example, an int[] {1, 2} prints as "{1, 2}" and null prints as "null".
        /// </summary>
        private static string Format(object v)
        {
            IDictionary slots = v as IDictionary;
            if (slots != null)
            {
                return "[" + string.Join("; ", slots.Keys.Cast<object>().Select(k => k + ": " + Format(slots[k]))) + "]";
            }
            ImageKey key = v as ImageKey;
            if (key != null) { return "image " + key.ViewName + "/" + key.ImageName + " " + key.Width + "x" + key.Height; }
            Array arr = v as Array;
            if (arr != null) { return "{" + string.Join(", ", arr.Cast<object>().Select(Format)) + "}"; }
            return v == null ? "null" : v.ToString();
        }

        public string Report()
        {
            StringBuilder sb = new StringBuilder();
            foreach (DvTsBase tool in Tools)
            {
                // Each tool gets a header line with its pass state and EspTime, then its ShowText,
                // then one indented line per result entry.
                sb.AppendLine(tool.Name + " (" + tool.GetType().Name + "): pass=" + tool.ToolPty.ToolState + " time=" + tool.EspTime + "ms");
                sb.AppendLine("  ShowText: " + tool.ShowText);
                if (tool.ResultDataDict == null) { continue; }
                foreach (KeyValuePair<string, object> kv in tool.ResultDataDict)
                {
                    sb.AppendLine("  " + kv.Key + " = " + Format(kv.Value));
                }
            }
            return sb.ToString();
        }
    }

    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // Exit code 2 when no job file is given; every other path returns 0.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ToolHost JOB.xml [--dialog NAME] [--save FILE] [--show]");
                return 2;
            }
            string dialog = null, save = null;
            bool show = false;
            // Options are read after the job file at args[0]. Unknown words are ignored, and a
            // value option consumes the next word.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--dialog") { dialog = args[++i]; }
                else if (args[i] == "--save") { save = Path.GetFullPath(args[++i]); }
                else if (args[i] == "--show") { show = true; }
            }
            // The order is load, run, report, then dialog, window and save. Saving comes last, so
            // it writes any changes made in the dialog or the window.
            Job job = new Job(args[0]);
            job.Run();
            Console.Write(job.Report());
            if (dialog != null)
            {
                Application.EnableVisualStyles();
                // The option value names the tool and is also passed to its dialog. The line
                // prints OK or cancelled from ShowPropertyDlg's result.
                Console.WriteLine(dialog + " dialog: " + (job[dialog].ShowPropertyDlg(dialog) ? "OK" : "cancelled"));
            }
            if (show) { ResultWindow.Show(job); }
            if (save != null) { job.Save(save); }
            return 0;
        }
    }
}
