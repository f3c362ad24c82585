/*
 * A component that lets the user pick a folder. ShowDialog looks up the form that holds the given
 * control and shows the nested browser with that form as owner. Description passes straight
 * through to the browser. FullPath reports the path from whichever dialog was actually shown. If
 * the designer folder browser throws NotImplementedException, a standard FolderBrowserDialog is
 * shown instead and its choice is remembered.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using lib.util;

namespace lib.ui.control {
    public class UIDirectoryDialog : System.ComponentModel.Component {
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// A single browser per component, so a Description that is set stays in effect for every
        /// later ShowDialog call.
        /// </summary>
        private GetDirBrowser browser = new GetDirBrowser();

        /// <summary>
        /// Adding the component to the container ties its disposal to the container's.
        /// </summary>
        public UIDirectoryDialog(System.ComponentModel.IContainer container) {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        public UIDirectoryDialog() {
            InitializeComponent();
        }

        #region Component Designer generated code

        ///
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        ///
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion

        public DialogResult ShowDialog(Control a_control) {
            return browser.ShowDialog(ClientLib.findForm(a_control));
        }

        public string Description {
            set {
                browser.Description = value;
            }
            get {
                return browser.Description;
            }
        }
        public string FullPath {
            get {
                return browser.FullPath;
            }
        }

        #region GetDirBrowser Class

        /// <summary>
        /// Derives from FolderNameEditor because FolderBrowser is a protected nested type,
        /// reachable only from a subclass.
        /// </summary>
        private class GetDirBrowser : System.Windows.Forms.Design.FolderNameEditor {
            FolderNameEditor.FolderBrowser fBrowser;
            string chosenPath = null;

            public GetDirBrowser() {
                fBrowser =
                  new System.Windows.Forms.Design.FolderNameEditor.FolderBrowser();
            }

            public string Description {
                set {
                    fBrowser.Description = value;
                }
                get {
                    return fBrowser.Description;
                }
            }
            public string FullPath {
                get {
                    // Once the fallback dialog has stored a path, that path wins over the designer
                    // browser's DirectoryPath.
                    return chosenPath != null ? chosenPath : fBrowser.DirectoryPath;
                }
            }

            /// <summary>
            /// Mono has no designer folder browser; its folder dialog stands in for it there.
            /// </summary>
            public DialogResult ShowDialog(IWin32Window owner) {
                try {
                    return fBrowser.ShowDialog(owner);
                } catch (System.NotImplementedException) {
                    FolderBrowserDialog dialog = new FolderBrowserDialog();
                    dialog.Description = fBrowser.Description;
                    DialogResult result = dialog.ShowDialog(owner);
                    // The selected path is stored whatever the result, so callers should check the
                    // returned DialogResult before trusting FullPath.
                    chosenPath = dialog.SelectedPath;
                    dialog.Dispose();
                    return result;
                }
            }

            /// <summary>
            /// The finalizer disposes the designer browser when this object is collected.
            /// </summary>
            ~GetDirBrowser() {
                fBrowser.Dispose();
            }
        }
        #endregion
    }
}
