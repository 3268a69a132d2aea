/*
 * Hosts a tool window that loads the compiled scripts from the application's Scripts folder and
 * logs every script-control step into a read-only rich text box. The Load handler adds a start
 * line and runs LoadScripts, which reports each script's compile result and then calls "onload" in
 * all scripts. ReloadScripts and Terminate first call "onunload", and only ReloadScripts calls
 * "onload" again. The CallFunction overloads wrap ScriptControl calls with log lines and return
 * null instead of throwing. Closing the window only hides it until Terminate sets m_Terminate, so
 * the log and the loaded scripts stay in place between showings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

using Telsalia.Scripting;
using Telsalia.Interface.Conversations;
using Telsalia.Interaction;


namespace Telsalia
{
    public class frmScriptOutput : Form
    {
        /// <summary>
        /// Container that owns the context menu; Dispose releases it together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Receives every log line as coloured TextNode entries through AddTextNodes.
        /// </summary>
        private Telsalia.Interface.Conversations.RichTextBoxEx rtbOutput;
        private System.Windows.Forms.ContextMenuStrip mnuText;
        private System.Windows.Forms.ToolStripMenuItem mnuTextCut;
        private System.Windows.Forms.ToolStripMenuItem mnuTextCopy;
        private System.Windows.Forms.ToolStripMenuItem mnuTextPaste;
        private System.Windows.Forms.ToolStripMenuItem mnuTextDelete;
        private System.Windows.Forms.ToolStripSeparator mnuTextSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuTextSelectAll;
        /// <summary>
        /// Stays false until Terminate sets it; while false, FormClosing turns each close into a
        /// hide.
        /// </summary>
        private bool m_Terminate;

        /// <summary>
        /// Disposes the designer container only for an explicit dispose, then lets the base Form
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a black, read-only, fill-docked output box inside a topmost, sizable tool window
        /// kept out of the taskbar, and wires Load and FormClosing. Cut and Paste start disabled
        /// and get no Click handler; Copy, Delete and Select All do.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmScriptOutput));
            this.rtbOutput = new Telsalia.Interface.Conversations.RichTextBoxEx();
            this.mnuText = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuTextCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTextCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTextPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTextDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTextSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuTextSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuText.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbOutput
            // 
            this.rtbOutput.BackColor = System.Drawing.Color.Black;
            this.rtbOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbOutput.ContextMenuStrip = this.mnuText;
            this.rtbOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbOutput.Location = new System.Drawing.Point(0, 0);
            this.rtbOutput.Margin = new System.Windows.Forms.Padding(4);
            this.rtbOutput.Name = "rtbOutput";
            this.rtbOutput.ReadOnly = true;
            this.rtbOutput.Size = new System.Drawing.Size(465, 347);
            this.rtbOutput.TabIndex = 1;
            this.rtbOutput.TabStop = false;
            this.rtbOutput.Text = "";
            // 
            // mnuText
            // 
            this.mnuText.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTextCut,
            this.mnuTextCopy,
            this.mnuTextPaste,
            this.mnuTextDelete,
            this.mnuTextSeparator1,
            this.mnuTextSelectAll});
            this.mnuText.Name = "mnuText";
            this.mnuText.Size = new System.Drawing.Size(197, 142);
            this.mnuText.Opening += new System.ComponentModel.CancelEventHandler(this.mnuText_Opening);
            // 
            // mnuTextCut
            // 
            this.mnuTextCut.Enabled = false;
            this.mnuTextCut.Image = global::Telsalia.Properties.Resources.cut;
            this.mnuTextCut.Name = "mnuTextCut";
            this.mnuTextCut.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.mnuTextCut.Size = new System.Drawing.Size(196, 22);
            this.mnuTextCut.Text = "Cut";
            // 
            // mnuTextCopy
            // 
            this.mnuTextCopy.Image = global::Telsalia.Properties.Resources.copy;
            this.mnuTextCopy.Name = "mnuTextCopy";
            this.mnuTextCopy.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.mnuTextCopy.Size = new System.Drawing.Size(196, 22);
            this.mnuTextCopy.Text = "Copy";
            this.mnuTextCopy.Click += new System.EventHandler(this.mnuTextCopy_Click);
            // 
            // mnuTextPaste
            // 
            this.mnuTextPaste.Enabled = false;
            this.mnuTextPaste.Image = global::Telsalia.Properties.Resources.paste;
            this.mnuTextPaste.Name = "mnuTextPaste";
            this.mnuTextPaste.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.mnuTextPaste.Size = new System.Drawing.Size(196, 22);
            this.mnuTextPaste.Text = "Paste";
            // 
            // mnuTextDelete
            // 
            this.mnuTextDelete.Name = "mnuTextDelete";
            this.mnuTextDelete.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.mnuTextDelete.Size = new System.Drawing.Size(196, 22);
            this.mnuTextDelete.Text = "Delete";
            this.mnuTextDelete.Click += new System.EventHandler(this.mnuTextDelete_Click);
            // 
            // mnuTextSeparator1
            // 
            this.mnuTextSeparator1.Name = "mnuTextSeparator1";
            this.mnuTextSeparator1.Size = new System.Drawing.Size(193, 6);
            // 
            // mnuTextSelectAll
            // 
            this.mnuTextSelectAll.Name = "mnuTextSelectAll";
            this.mnuTextSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.mnuTextSelectAll.Size = new System.Drawing.Size(196, 22);
            this.mnuTextSelectAll.Text = "Select All";
            this.mnuTextSelectAll.Click += new System.EventHandler(this.mnuTextSelectAll_Click);
            // 
            // frmScriptOutput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(465, 347);
            this.Controls.Add(this.rtbOutput);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmScriptOutput";
            this.ShowInTaskbar = false;
            this.Text = "Script Output";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmScriptOutput_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmScriptOutput_FormClosing);
            this.mnuText.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Only creates the controls; no script is loaded until the Load event fires.
        /// </summary>
        public frmScriptOutput()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// rtbOutput.Initialize runs before any text node is added, and the script load comes last
        /// so its lines follow the start message.
        /// </summary>
        private void frmScriptOutput_Load(object sender, EventArgs e)
        {
            rtbOutput.Initialize("Script Output");
            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Initialized!"));
            LoadScripts();
        }

        /// <summary>
        /// Searches the Scripts folder under Program.ApplicationFolder for "*.fbs" files, writes
        /// one block of lines per script, and calls "onload" in all scripts once loading has
        /// finished or failed.
        /// </summary>
        private void LoadScripts()
        {
            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Loading scripts.."));
            try
            {
                ScriptInfo[] scripts = ScriptControl.LoadScripts(new DirectoryInfo(Program.ApplicationFolder + "\\Scripts"), "*.fbs");
                foreach (ScriptInfo script in scripts)
                {
                    // A native compiler return value of 0 counts as success; any other value takes
                    // the failure branch, which prints only the name and path.
                    if (script.CompileResults.NativeCompilerReturnValue == 0)
                    {
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] " + script.ScriptName + " compiled successfully."));
                        rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "   [ " + script.ScriptName + " ]"));
                        rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Internal name: " + script.ScriptInternalName));
                        rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Filepath: " + script.ScriptPath));
                        rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Language: " + script.ScriptLanguage));
                        rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Version: " + script.ScriptVersion.ToString()));
                        // Author and Description are optional; a null value leaves out that line
                        // rather than printing an empty label.
                        if (script.ScriptAuthor != null)
                        {
                            rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Author: " + script.ScriptAuthor));
                        }
                        if (script.ScriptDescription != null)
                        {
                            rtbOutput.AddTextNodes(new TextNode(Color.LightGreen, " Description: " + script.ScriptDescription));
                        }
                    }
                    else
                    {
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] " + script.ScriptName + " failed to compile."));
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Filepath: " + script.ScriptPath));
                    }
                    // Runs for successful and failed compiles alike, so warnings from a successful
                    // compile are still listed, marked "(warning)" but in the fail colour.
                    foreach (System.CodeDom.Compiler.CompilerError err in script.CompileResults.Errors)
                    {
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] A script compile error " + (err.IsWarning ? "(warning) " : "") + "occured in " + script.ScriptName));
                        // The printed line number is the compiler line minus 9, which is the
                        // zero-based index into SourceLines; a compiler line of 12 prints as
                        // (3,col) and shows SourceLines[3].
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] (" + (err.Line - 9) + "," + err.Column + ") Error " + err.ErrorNumber + ": " + err.ErrorText));
                        // The script's own lines follow the eight generated ones; an error outside them has no line to show.
                        if (err.Line > 8 && err.Line - 9 < script.SourceLines.Length)
                            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Line: "), new TextNode(Color.Gold, script.SourceLines[err.Line - 9]));

                    }
                }
                // The count comes from ScriptControl.ScriptCount, not from the length of the array
                // looped over above.
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete. " + ScriptControl.ScriptCount + " scripts loaded."));
            }
            catch (DirectoryNotFoundException)
            {
                // After creating the missing folder, LoadScripts calls itself and returns at once,
                // because the nested call already ends with "onload"; without the return, "onload"
                // would run twice. An exception thrown by CreateDirectory here is not caught by
                // the catch below.
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Script folder not found."));
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Creating folder.."));
                Directory.CreateDirectory(Program.ApplicationFolder + "\\Scripts");
                LoadScripts();
                return;
            }
            catch (Exception ex)
            {
                // Any other failure is logged in full, and control falls through so "onload" is
                // still called.
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error loading scripts. " + ex.ToString()));
            }
            this.CallFunction("onload");
        }

        /// <summary>
        /// Calls "onunload" before ScriptControl reloads and "onload" afterwards, and calls
        /// "onload" even when the reload throws.
        /// </summary>
        public void ReloadScripts()
        {
            this.CallFunction("onunload");
            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Reloading scripts.."));
            try
            {
                ScriptControl.ReloadScripts();
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error reloading scripts. " + ex.ToString()));
            }
            this.CallFunction("onload");
        }

        /// <summary>
        /// Calls "onunload" and then unloads, with no "onload" afterwards; Terminate relies on this
        /// before closing the form.
        /// </summary>
        private void UnloadScripts()
        {
            this.CallFunction("onunload");
            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Unloading scripts.."));
            try
            {
                ScriptControl.UnloadScripts();
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error unloading scripts. " + ex.ToString()));
            }
        }

        /// <summary>
        /// The cast passes a null parameters array, where the all-scripts overload below passes an
        /// array holding one null element.
        /// </summary>
        public ScriptFunctionReturn CallFunction(string scriptName, string functionName)
        {
            return this.CallFunction(scriptName, functionName, (object[])null);
        }

        /// <summary>
        /// Calls one named script's function with an event-type source and logs the outcome; any
        /// exception is logged and null is returned, so callers must check for null.
        /// </summary>
        public ScriptFunctionReturn CallFunction(string scriptName, string functionName, params object[] parameters)
        {
            try
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Calling " + scriptName + "." + functionName + "() in all scripts.."));
                // Builds a CommandSource with place Event and both other arguments null.
                CommandSource source = new CommandSource(CommandSourcePlace.Event, null, null);
                ScriptFunctionReturn functionReturn = ScriptControl.CallFunction(source, scriptName, functionName, parameters);
                // Only the three listed return types produce a line; any other value logs nothing
                // before "Complete."
                switch (functionReturn.ReturnType)
                {
                    case ScriptFunctionReturnType.ReturnsVoid:
                        rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned void."));
                        break;
                    case ScriptFunctionReturnType.ReturnsObject:
                        // The message shows the runtime type name of the returned value followed
                        // by its ToString text.
                        rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned an object of type " + functionReturn.ReturnValue.GetType().Name + ": " + functionReturn.ReturnValue.ToString()));
                        break;
                    case ScriptFunctionReturnType.ExecutionException:
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()threw an exception: " + functionReturn.Exception.ToString()));
                        break;
                }
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
                return functionReturn;
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error calling function. " + ex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Passes new object[1], so the script function receives one argument that is null.
        /// </summary>
        public ScriptFunctionReturn[] CallFunction(string functionName)
        {
            return this.CallFunction(functionName, new object[1]);
        }

        /// <summary>
        /// Calls the function in every loaded script and logs one line per returned entry, in the
        /// order ScriptControl returns them; any exception, including one from the loop, is logged
        /// and null is returned.
        /// </summary>
        public ScriptFunctionReturn[] CallFunction(string functionName, params object[] parameters)
        {
            try
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Calling " + functionName + "() in all scripts.."));
                CommandSource source = new CommandSource(CommandSourcePlace.Event, null, null);
                ScriptFunctionReturn[] functionReturns = ScriptControl.CallFunction(source, functionName, parameters);
                foreach (ScriptFunctionReturn functionReturn in functionReturns)
                {
                    switch (functionReturn.ReturnType)
                    {
                        case ScriptFunctionReturnType.ReturnsVoid:
                            rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned void."));
                            break;
                        case ScriptFunctionReturnType.ReturnsObject:
                            rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned an object of type " + functionReturn.ReturnValue.GetType().Name + ": " + functionReturn.ReturnValue.ToString()));
                            break;
                        case ScriptFunctionReturnType.ExecutionException:
                            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()threw an exception: " + functionReturn.Exception.ToString()));
                            break;
                    }
                }
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
                return functionReturns;
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error calling function. " + ex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Same as the event-source overload above, except that the caller supplies the
        /// CommandSource.
        /// </summary>
        public ScriptFunctionReturn CallFunction(CommandSource source, string scriptName, string functionName)
        {
            return this.CallFunction(source, scriptName, functionName, (object[])null);
        }

        public ScriptFunctionReturn CallFunction(CommandSource source, string scriptName, string functionName, params object[] parameters)
        {
            try
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Calling " + scriptName + "." + functionName + "() in all scripts.."));
                ScriptFunctionReturn functionReturn = ScriptControl.CallFunction(source, scriptName, functionName, parameters);
                switch (functionReturn.ReturnType)
                {
                    case ScriptFunctionReturnType.ReturnsVoid:
                        rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned void."));
                        break;
                    case ScriptFunctionReturnType.ReturnsObject:
                        rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned an object of type " + functionReturn.ReturnValue.GetType().Name + ": " + functionReturn.ReturnValue.ToString()));
                        break;
                    case ScriptFunctionReturnType.ExecutionException:
                        rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()threw an exception: " + functionReturn.Exception.ToString()));
                        break;
                }
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
                return functionReturn;
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error calling function. " + ex.ToString()));
                return null;
            }
        }

        /// <summary>
        /// Like the parameterless all-scripts overload, it passes one null argument.
        /// </summary>
        public ScriptFunctionReturn[] CallFunction(CommandSource source, string functionName)
        {
            return this.CallFunction(source, functionName, new object[1]);
        }

        /// <summary>
        /// The caller-supplied source is handed to ScriptControl unchanged; the logging and the
        /// null-on-exception rule match the event-source overload.
        /// </summary>
        public ScriptFunctionReturn[] CallFunction(CommandSource source, string functionName, params object[] parameters)
        {
            try
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[ScriptControl] Calling " + functionName + "() in all scripts.."));
                ScriptFunctionReturn[] functionReturns = ScriptControl.CallFunction(source, functionName, parameters);
                foreach (ScriptFunctionReturn functionReturn in functionReturns)
                {
                    switch (functionReturn.ReturnType)
                    {
                        case ScriptFunctionReturnType.ReturnsVoid:
                            rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned void."));
                            break;
                        case ScriptFunctionReturnType.ReturnsObject:
                            rtbOutput.AddTextNodes(new TextNode(Color.Cyan, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()returned an object of type " + functionReturn.ReturnValue.GetType().Name + ": " + functionReturn.ReturnValue.ToString()));
                            break;
                        case ScriptFunctionReturnType.ExecutionException:
                            rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] " + functionReturn.ScriptName + "." + functionName + "()threw an exception: " + functionReturn.Exception.ToString()));
                            break;
                    }
                }
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[ScriptControl] Complete."));
                return functionReturns;
            }
            catch (Exception ex)
            {
                rtbOutput.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[ScriptControl] Error calling function. " + ex.ToString()));
                return null;
            }
        }

        private void frmScriptOutput_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and the window only hidden, so the log text and the loaded
            // scripts remain for the next time it is shown.
            if (!m_Terminate)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Unloads first so that "onunload" runs while the scripts are still loaded, then sets the
        /// flag before Close so the FormClosing handler lets the close through.
        /// </summary>
        internal void Terminate()
        {
            UnloadScripts();
            m_Terminate = true;
            Close();
        }

        /// <summary>
        /// Recomputed on every menu open: Copy is enabled only while text is selected, and the
        /// Delete item is relabelled "Clear" because its handler empties the whole box.
        /// </summary>
        private void mnuText_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            mnuTextCopy.Enabled = rtbOutput.SelectionLength > 0;
            mnuTextDelete.Text = "Clear";
        }

        private void mnuTextCopy_Click(object sender, EventArgs e)
        {
            rtbOutput.Copy();
        }

        /// <summary>
        /// Clears all text in the output box, not only the current selection.
        /// </summary>
        private void mnuTextDelete_Click(object sender, EventArgs e)
        {
            rtbOutput.Clear();
        }

        private void mnuTextSelectAll_Click(object sender, EventArgs e)
        {
            rtbOutput.SelectAll();
        }
    }
}
