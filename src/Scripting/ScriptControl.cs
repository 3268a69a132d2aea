/*
 * Compiles script files in memory and calls their public static methods by name. LoadScript reads
 * a header of comment lines, wraps the file text in a namespace and a class named after the
 * script, and compiles it with CodeDom. The assembly is recorded in m_Scripts and the header data
 * in m_ScriptInfo, both keyed by the lowercased internal name. CallFunction looks scripts up in
 * m_Scripts and reports each call as a ScriptFunctionReturn instead of throwing, while unloading
 * removes entries from both dictionaries and reloading compiles the stored path again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.CodeDom.Compiler;
using System.Reflection;
using System.CodeDom;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Telsalia.Interaction;
using System.Configuration;
using Telsalia.IO;
using System.Runtime;

namespace Telsalia.Scripting
{
    public static class ScriptControl
    {
        /// <summary>
        /// Compiled assemblies keyed by internal name. Only scripts whose compile succeeded are
        /// added here, so ScriptCount and CallFunction see just those.
        /// </summary>
        private static Dictionary<string, Assembly> m_Scripts = new Dictionary<string, Assembly>();
        /// <summary>
        /// Header data per internal name: name, file path, language, version text, author,
        /// description and CRLF-joined notes, in the order ScriptInfo's constructor unpacks them.
        /// Entries are added even when compilation fails.
        /// </summary>
        private static Dictionary<string, string[]> m_ScriptInfo = new Dictionary<string, string[]>();

        public static int ScriptCount
        {
            get { return m_Scripts.Count; }
        }

        /// <summary>
        /// Builds new ScriptInfo objects from the stored header data only. Their CompileResults and
        /// SourceLines are null, and scripts that failed to compile are listed too.
        /// </summary>
        public static List<ScriptInfo> GetScriptList()
        {
            List<ScriptInfo> ret = new List<ScriptInfo>();

            foreach (KeyValuePair<string, string[]> info in m_ScriptInfo)
            {
                ret.Add(new ScriptInfo(info));
            }

            return ret;
        }

        /// <summary>
        /// Searches dir and all its subfolders. The first script that throws stops the loop, and
        /// scripts loaded before it stay loaded.
        /// </summary>
        public static ScriptInfo[] LoadScripts(DirectoryInfo dir, string filter)
        {
            FileInfo[] files = dir.GetFiles(filter, SearchOption.AllDirectories);

            ScriptInfo[] ret = new ScriptInfo[files.Length];

            for (int i = 0; i < files.Length; i++)
            {
                ret[i] = LoadScript(files[i]);
            }

            return ret;
        }

        /// <summary>
        /// Throws for a missing or empty file, a file made only of header lines, a name already
        /// loaded, or a language whose provider isn't installed. A failed compile doesn't throw; it
        /// shows in the returned CompileResults.
        /// </summary>
        public static ScriptInfo LoadScript(FileInfo scriptFile)
        {
            if (!scriptFile.Exists)
            {
                throw new FileNotFoundException("Script file not found.", scriptFile.FullName);
            }

            CodeDomProvider codeProvider;
            CompilerParameters parameters;
            CompilerResults results;

            string[] scriptCode = File.ReadAllLines(scriptFile.FullName);
            string name;
            string internalName = null;
            string lang = "C#";
            string vers = "v0.0";
            double version = 0.0;
            string auth = null;
            string descn = null;
            List<string> notes = new List<string>();
            string notestr = null;
            string val;
            string code;
            string topcode;
            string botcode;
            KeyValuePair<string, string[]> kvp;

            // Default name is the file name cut where the script extension starts, so with ".fbs"
            // the file "my.bot.fbs" gives "my.bot".
            name = scriptFile.Name.Split(new string[] { ProgramSettings.Default.ScriptExtension }, 2, StringSplitOptions.None)[0];

            int lineptr = 0;
            int valptr = 0;

            if (scriptCode.Length == 0)
            {
                throw new Exception("Script file empty.");
            }

            // A leading line is header if it is blank, or if, once trimmed, it is longer than two
            // characters and starts with "//" or "''". Blank lines are skipped without using up a
            // field. A bare "//" is too short, so it counts as code and ends the header, and
            // running out of lines inside the header throws.
            while (scriptCode[lineptr].Trim().Length == 0 || (scriptCode[lineptr].Trim().Length > 2 && (scriptCode[lineptr].Trim().StartsWith("//") || scriptCode[lineptr].Trim().StartsWith("''"))))
            {
                if (scriptCode[lineptr].Trim().Length == 0)
                {
                    lineptr++;
                    if (scriptCode.Length <= lineptr)
                    {
                        throw new Exception("Script file contains no code.");
                    }
                    continue;
                }

                // Drops the two marker characters and trims, so "// My Script" gives "My Script".
                val = scriptCode[lineptr].Trim().Substring(2).Trim();

                // valptr counts header comment lines only. The first is the display name, then
                // come language, version, author and description, and every later line is a note.
                switch (valptr)
                {
                    case 0:
                        name = val;
                        break;
                    case 1:
                        lang = val;
                        break;
                    case 2:
                        vers = val;
                        // "1.5" parses directly. "v1.5" fails, so the first character is dropped
                        // and "1.5" is tried; anything else leaves version at 0.0.
                        if (!double.TryParse(vers, out version))
                        {
                            if (!double.TryParse(vers.Substring(1).Trim(), out version))
                                version = 0.0;
                        }
                        break;
                    case 3:
                        auth = val;
                        break;
                    case 4:
                        descn = val;
                        break;
                    default:
                        notes.Add(val);
                        break;
                }

                lineptr++;
                valptr++;

                if (scriptCode.Length <= lineptr)
                {
                    throw new Exception("Script file contains no code.");
                }
            }

            // The name is lowercased, leading non-letters are dropped and anything outside a-z,
            // 0-9 and _ is removed, so "My Script!" becomes "myscript"; this key is also the
            // generated class name.
            internalName = Regex.Replace(name.ToLower(), "(^[^a-z]+)|([^a-z0-9_])", "");

            // The check is against m_Scripts only, so a script whose earlier compile failed can be
            // loaded again under the same key.
            if (m_Scripts.ContainsKey(internalName))
                throw new Exception("Script by the name \"" + internalName + "\" already loaded.");

            // Each note is followed by CRLF, so "a" and "b" give "a\r\nb\r\n"; ScriptInfo splits
            // them apart again.
            if (notes.Count > 0)
            {
                foreach (string note in notes)
                {
                    notestr = notestr + note + "\r\n";
                }
            }

            // The header text is matched case-insensitively, and lang is replaced with the name
            // CodeDomProvider.CreateProvider expects. Each branch builds the text placed before
            // and after the script body, so the script's own code becomes members of a class named
            // internalName in Telsalia.Scripting.
            switch (lang.ToLower())
            {
                case "c#":
                case "csharp":
                case "c sharp":
                    lang = "CSharp";
                    topcode = "using System;" + "\r\n" +
                              "using System.Text;" + "\r\n" +
                              "using System.Collections;" + "\r\n" +
                              "using System.Collections.Generic;" + "\r\n" +
                              "using Telsalia.Scripting.ScriptSupport;" + "\r\n" +
                              "\r\n" +
                              "namespace Telsalia.Scripting {" + "\r\n" +
                              "    public class " + internalName + " {" + "\r\n";
                    botcode = "\r\n" +
                              "    }" + "\r\n" +
                              "}";
                    break;

                case "js":
                case "jscript":
                case "javascript":
                case "java script":
                    lang = "JScript";
                    topcode = "import System;" + "\r\n" +
                              "import System.Text;" + "\r\n" +
                              "import System.Collections;" + "\r\n" +
                              "import System.Collections.Generic;" + "\r\n" +
                              "import Telsalia.Scripting.ScriptSupport;" + "\r\n" +
                              "\r\n" +
                              "namespace Telsalia.Scripting {" + "\r\n" +
                              "    public class " + internalName + " {" + "\r\n";
                    botcode = "\r\n" +
                              "    }" + "\r\n" +
                              "}";
                    break;

                case "f#":
                case "fsharp":
                case "f sharp":
                    lang = "FSharp";
                    // The F# wrapper opens the type with "= class" and closes it with "end", with
                    // the script body between them.
                    topcode = "#light" + "\r\n" +
                              "namespace Telsalia.Scripting" + "\r\n" +
                              "open System" + "\r\n" +
                              "open System.Text" + "\r\n" +
                              "open System.Collections" + "\r\n" +
                              "open System.Collections.Generic" + "\r\n" +
                              "open Telsalia.Scripting.ScriptSupport" + "\r\n" +
                              "type " + internalName + " = class" + "\r\n";
                    botcode = "    end";
                    break;

                case "vb":
                case "visualbasic":
                case "visual basic":
                case "vbnet":
                case "vb net":
                case "vb.net":
                case "vbdotnet":
                case "visualbasicnet":
                case "visualbasic net":
                case "visualbasic.net":
                case "visualbasicdotnet":
                case "visual basic net":
                case "visual basic.net":
                case "visual basicdotnet":
                case "visual basic dot net":
                    lang = "VisualBasic";
                    topcode = "Imports System" + "\r\n" +
                              "Imports System.Text" + "\r\n" +
                              "Imports System.Collections" + "\r\n" +
                              "Imports System.Collections.Generic" + "\r\n" +
                              "Imports Telsalia.Scripting.ScriptSupport" + "\r\n" +
                              "\r\n" +
                              "Namespace Telsalia.Scripting" + "\r\n" +
                              "    Public Class " + internalName + "\r\n";
                    botcode = "\r\n" +
                              "    End Class" + "\r\n" +
                              "End Namespace";
                    break;

                // Any language name not listed above falls back to C#.
                default:
                    lang = "CSharp";
                    topcode = "using System;" + "\r\n" +
                              "using System.Text;" + "\r\n" +
                              "using System.Collections;" + "\r\n" +
                              "using System.Collections.Generic;" + "\r\n" +
                              "using Telsalia.Scripting.ScriptSupport;" + "\r\n" +
                              "\r\n" +
                              "namespace Telsalia.Scripting {" + "\r\n" +
                              "    public class " + internalName + " {" + "\r\n";
                    botcode = "\r\n" +
                              "    }" + "\r\n" +
                              "}";
                    break;
            }

            try
            {
                // CreateProvider throws ConfigurationException when no provider is configured for
                // the name, and that is turned into a plain Exception naming the language.
                codeProvider = CodeDomProvider.CreateProvider(lang);
            }
            catch (ConfigurationException)
            {
                throw new Exception("The language " + lang + " is supported by Telsalia but it is not installed on the system.");
            }

            parameters = new CompilerParameters();
            parameters.GenerateExecutable = false;
            // With GenerateInMemory, the assembly is loaded into the running process and reached
            // through CompiledAssembly, not read from a file.
            parameters.GenerateInMemory = true;
            parameters.IncludeDebugInformation = false;
            parameters.ReferencedAssemblies.Add("mscorlib.dll");
            parameters.ReferencedAssemblies.Add("System.dll");
            // Referencing the running executable lets scripts use Telsalia.Scripting.ScriptSupport
            // and other host types.
            parameters.ReferencedAssemblies.Add(Application.ExecutablePath);

            code = topcode + File.ReadAllText(scriptFile.FullName) + botcode;

            results = codeProvider.CompileAssemblyFromSource(parameters, new string[] { code });

            // A compiler return value of 0 counts as success. Otherwise the assembly isn't stored,
            // and with extra logging on, each error's row, column and text go to debug output,
            // followed by a line of 40 asterisks.
            if (results.NativeCompilerReturnValue == 0)
            {
                m_Scripts.Add(internalName, results.CompiledAssembly);
            }
            else
            {
                if (ProgramSettings.Default.ExtraScriptErrorLogging)
                {
                    foreach (CompilerError error in results.Errors)
                    {
                        Debug.WriteLine("Row: " + error.Line.ToString() + " Col: " + error.Column.ToString() + " Msg:" + error.ErrorText, "Compiler Error");
                    }
                    Debug.WriteLine(new string('*', 40), "Compiler Error");
                }
            }

            // The entry is stored whether or not the compile succeeded, and the indexer overwrites
            // any earlier entry under the same key. The version is kept as text and parsed back in
            // ScriptInfo.
            kvp = new KeyValuePair<string, string[]>(internalName, new string[] { name, scriptFile.FullName, lang, version.ToString(), auth, descn, notestr });
            m_ScriptInfo[kvp.Key] = kvp.Value;

            // Unlike GetScriptList, this ScriptInfo carries the compiler results and the raw
            // source lines.
            return new ScriptInfo(kvp, results, scriptCode);
        }

        public static void UnloadScripts()
        {
            m_Scripts.Clear();
            m_ScriptInfo.Clear();
        }

        /// <summary>
        /// scriptName must already be the lowercase internal key; it isn't lowercased here.
        /// </summary>
        public static void UnloadScript(string scriptName)
        {
            if (m_Scripts.ContainsKey(scriptName) || m_ScriptInfo.ContainsKey(scriptName))
            {
                m_Scripts.Remove(scriptName);
                m_ScriptInfo.Remove(scriptName);
            }
        }

        /// <summary>
        /// The keys are copied first because ReloadScript removes and re-adds entries, which would
        /// break enumerating m_Scripts.Keys directly.
        /// </summary>
        public static void ReloadScripts()
        {
            string[] keys = new string[m_Scripts.Count];
            m_Scripts.Keys.CopyTo(keys, 0);

            for (int i = 0; i < keys.Length; i++)
            {
                ReloadScript(keys[i]);
            }
        }
        /// <summary>
        /// Only compiled scripts are reloaded, using the path kept in the header data. If
        /// LoadScript throws, the script stays unloaded.
        /// </summary>
        public static void ReloadScript(string scriptName)
        {
            if (m_Scripts.ContainsKey(scriptName))
            {
                string path = m_ScriptInfo[scriptName][1];

                UnloadScript(scriptName);

                LoadScript(new FileInfo(path));
            }
        }

        public static ScriptFunctionReturn[] CallFunction(CommandSource source, string functionName)
        {
            return CallFunction(source, functionName, new object[0]);
        }
        /// <summary>
        /// Calls functionName in every compiled script, giving one result per script in the
        /// dictionary's enumeration order; a script without the function gives a DoesNotExist
        /// entry.
        /// </summary>
        public static ScriptFunctionReturn[] CallFunction(CommandSource source, string functionName, params object[] parameters)
        {
            ScriptFunctionReturn[] rets = new ScriptFunctionReturn[m_Scripts.Count];
            int i = 0;
            foreach (string scriptName in m_Scripts.Keys)
            {
                rets[i] = CallFunction(source, scriptName, functionName, parameters);
                i++;
            }
            return rets;
        }
        public static ScriptFunctionReturn CallFunction(CommandSource source, string scriptName, string functionName)
        {
            return CallFunction(source, scriptName, functionName, new object[0]);
        }
        /// <summary>
        /// The script name is lowercased for the lookup to match the lowercase keys, while the
        /// result keeps the name as passed.
        /// </summary>
        public static ScriptFunctionReturn CallFunction(CommandSource source, string scriptName, string functionName, params object[] parameters)
        {
            if (!m_Scripts.ContainsKey(scriptName.ToLower()))
            {
                return new ScriptFunctionReturn(
                        ScriptFunctionReturnType.DoesNotExist,
                        null,
                        null,
                        scriptName,
                        functionName
                    );
            }

            Assembly scriptAssembly = m_Scripts[scriptName.ToLower()];
            ScriptFunctionReturn ret;

            // A matching method is called with one argument, a ScriptEventArgs wrapping the source
            // and the parameters, so the parameters never arrive as separate arguments.
            ScriptEventArgs args = new ScriptEventArgs(new ScriptData(source, parameters));

            // Only the first module is searched. The first public static method whose name matches
            // case-insensitively is called, and later matches never run.
            Module module = scriptAssembly.GetModules(false)[0];
            foreach (Type loadedType in module.GetTypes())
            {
                foreach (MethodInfo method in loadedType.GetMethods(BindingFlags.Static | BindingFlags.Public))
                {
                    if (method.Name.Equals(functionName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        try
                        {
                            // A void method is reported as ReturnsVoid with no value; any other
                            // method is reported as ReturnsObject with its value, which may be
                            // null.
                            if (method.ReturnType.Equals(typeof(void)))
                            {
                                method.Invoke(null, new object[] { args });
                                ret = new ScriptFunctionReturn(
                                    ScriptFunctionReturnType.ReturnsVoid,
                                    null,
                                    null,
                                    scriptName,
                                    functionName
                                );
                            }
                            else
                            {
                                ret = new ScriptFunctionReturn(
                                    ScriptFunctionReturnType.ReturnsObject,
                                    method.Invoke(null, new object[] { args }),
                                    null,
                                    scriptName,
                                    functionName
                                );
                            }
                        }
                        catch (Exception excs)
                        {
                            // Any exception from the call is stored as the inner exception of a
                            // ScriptException instead of propagating. This includes the
                            // TargetInvocationException that Invoke wraps around errors thrown
                            // inside the script.
                            ret = new ScriptFunctionReturn(
                                ScriptFunctionReturnType.ExecutionException,
                                null,
                                new ScriptException("A script has encountered an exception.", excs),
                                scriptName,
                                functionName
                            );
                        }

                        return ret;
                    }
                }
            }

            // Reached when no public static method in the script has the requested name.
            return new ScriptFunctionReturn(
                ScriptFunctionReturnType.DoesNotExist,
                null,
                null,
                scriptName,
                functionName
            );
        }
    }

    /// <summary>
    /// Read-only outcome of one call: its kind, return value, wrapped exception, and the names
    /// used. Only code in this assembly can create one.
    /// </summary>
    public class ScriptFunctionReturn
    {
        private ScriptFunctionReturnType m_ReturnType;
        private object m_ReturnValue;
        private ScriptException m_Exception;
        private string m_ScriptName;
        private string m_FunctionName;

        public ScriptFunctionReturnType ReturnType
        {
            get { return m_ReturnType; }
        }
        public object ReturnValue
        {
            get { return m_ReturnValue; }
        }
        public ScriptException Exception
        {
            get { return m_Exception; }
        }
        public string ScriptName
        {
            get { return m_ScriptName; }
        }
        public string FunctionName
        {
            get { return m_FunctionName; }
        }

        internal ScriptFunctionReturn(ScriptFunctionReturnType type, object ret, ScriptException excs, string scriptName, string functionName)
        {
            m_ReturnType = type;
            m_ReturnValue = ret;
            m_Exception = excs;
            m_ScriptName = scriptName;
            m_FunctionName = functionName;
        }
    }

    public class ScriptInfo
    {
        private string m_Name;
        private string m_InternalName;
        private string m_FilePath;
        private string m_Language;
        private double m_Version;
        private string m_Author;
        private string m_Description;
        private string[] m_Notes;
        private CompilerResults m_Results;
        private string[] m_Source;


        public string ScriptName
        {
            get { return m_Name; }
        }
        public string ScriptInternalName
        {
            get { return m_InternalName; }
        }
        public string ScriptPath
        {
            get { return m_FilePath; }
        }
        public string ScriptLanguage
        {
            get { return m_Language; }
        }
        public double ScriptVersion
        {
            get { return m_Version; }
        }
        public string ScriptAuthor
        {
            get { return m_Author; }
        }
        public string ScriptDescription
        {
            get { return m_Description; }
        }
        public string[] ScriptNotes
        {
            get { return m_Notes; }
        }
        public CompilerResults CompileResults
        {
            get { return m_Results; }
        }
        public string[] SourceLines
        {
            get { return m_Source; }
        }

        /// <summary>
        /// Unpacks the array by position 0 to 6 in the order LoadScript builds it. double.Parse
        /// reverses the version.ToString() done there.
        /// </summary>
        internal ScriptInfo(KeyValuePair<string, string[]> kvpinfo, CompilerResults results, string[] source)
        {
            m_InternalName = kvpinfo.Key;
            m_Name = kvpinfo.Value[0];
            m_FilePath = kvpinfo.Value[1];
            m_Language = kvpinfo.Value[2];
            m_Version = double.Parse(kvpinfo.Value[3]);
            m_Author = kvpinfo.Value[4];
            m_Description = kvpinfo.Value[5];
            // Splits on both CR and LF and drops empty pieces, so "a\r\nb\r\n" becomes {"a","b"}.
            // With no notes the result is an empty array, not null.
            m_Notes = kvpinfo.Value[6] == null ? new string[0] : kvpinfo.Value[6].Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            m_Results = results;
            m_Source = source;
        }
        /// <summary>
        /// Used by GetScriptList, which keeps no compile results or source.
        /// </summary>
        internal ScriptInfo(KeyValuePair<string, string[]> kvpinfo) : this(kvpinfo, null, null) { }
    }
}
