using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Helpers that the editor files call and that no file writes, written from their callers.
    /// </summary>
    public partial class CEdit
    {
        #region selected-object guard trio (CEdit.4, CEdit.24; CEdit.23 names them CheckSelectedObject, SaveUndoState, UpdateSelectedObject)

        /// <summary>
        /// True when editing is on and an object is selected. No editing active is not an error, so
        /// the status is left as success.
        /// </summary>
        private bool D()
        {
            tp.ou = Error.Success;
            return wp && xp > 0 && xp <= tx.Count;
        }

        /// <summary>
        /// Saves the undo state, then loads the selected object's angle and points into the working
        /// fields the setters change.
        /// </summary>
        private void I()
        {
            q();
            SetEditKind();
        }

        /// <summary>
        /// Commits the changed selected object and redraws it.
        /// </summary>
        private void j()
        {
            EditObjectChanged();
        }

        private bool CheckSelectedObject() { return D(); }
        private void SaveUndoState() { I(); }
        private void UpdateSelectedObject() { j(); }

        #endregion

        /// <summary>
        /// Commits the selected object (one-based index) from the working fields.
        /// </summary>
        private void brg(int index) { EndDraw(index); }
    }
}
