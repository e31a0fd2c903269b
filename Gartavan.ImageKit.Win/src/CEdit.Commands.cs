/*
 * Implements the command layer for editing annotation objects: clipboard paste and clear,
 * deletion, z-order moves, undo and redo, property dialogs, saving and loading the annotation
 * file, burning objects into the image, and per-property setters. The objects are held in tx, and
 * the reordering and deletion commands shift wk and wl by the same indices so the three lists stay
 * in step; groups in adg hold 1-based positions into tx, while ur holds 0-based ones. Most public
 * commands first reject the call when tp.rn is set or tp.b() fails, report their outcome in tp.ou,
 * and call PushUndoState before changing anything. They finish by refreshing tp and raising
 * OnAnnotationChanged. Undo and Redo swap whole snapshots of tx and adg between the wh/adh and
 * wi/adi stacks, and rebuild wk and wl through AddObjectImages. The property setters go through
 * CheckEditObjects and SetEditKind, and they call EditObjectChanged only when a value really
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using aa;
using System.ComponentModel;
using Gartavan.ImageKit;

namespace Gartavan.ImageKit.Win
{
    /// <summary>
    /// Class for editing annotation. Annotation consists of poly lines, lines, rectangles, ellipses and images. Poly lines, lines and images are visible as filled, where as rectangles and ellipses can be filled by a transparent color. This supports image editing only for this version. This class manages selected objects and is activated for new objects as mouse drags. Edit kinds can be selective by setting EditKind property. This class also retains the objects as undo, redo operation can be supported. Property can be accessible through context menu invoked by clicking right mouse button. All edited objects can be drawed onto image.
    /// </summary>
    /// <remarks>Only image can be edited, when Edit/Draw object by setting Image property of ImageKit, then turn Edit property on </remarks>
    public partial class CEdit : IDisposable
    {
        #region INTERFACE_ROUTINES
        /// <summary>
        /// Deletes the copied annotation file found on the clipboard and clears the clipboard
        /// </summary>
        /// <returns>False if invoked with readonly image or if clearing fails</returns>
        public bool ClearCopiedObjects()
        {
            // A read-only state is reported through tp.ou before the clipboard or any file is
            // touched.
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            bool cleared = false;
            // ClipboardHasFiles runs before the try and fills wg with the path deleted below. When
            // it returns false, nothing is deleted or cleared, yet the method still returns true.
            bool hasFiles = ClipboardHasFiles();
            try
            {
                if (hasFiles) File.Delete(wg);
                cleared = true;
            }
            catch { cleared = false; }
            finally { try { if (hasFiles) Clipboard.Clear(); } catch { cleared = false; } }
            // Clearing runs in finally, so the clipboard is emptied even when File.Delete throws.
            // A failure while clearing also turns the result to false.
            return cleared;
        }
        /// <summary>
        /// Returns true only when the clipboard holds a file-drop list whose last entry exists on
        /// disk and passes tr.ReadDocument(wg, true, true). That path is left in wg for the caller.
        /// </summary>
        internal bool ClipboardHasFiles()
        {
            try
            {
                if (Clipboard.ContainsFileDropList())
                {
                    StringCollection sc = Clipboard.GetFileDropList();
                    // A null drop list is reported as NoAnnotationFound. A missing or unreadable
                    // file, by contrast, returns false without setting tp.ou.
                    if (sc == null) { tp.ou = Error.NoAnnotationFound; return false; }
                    // The loop leaves only the last path of the list in wg. With an empty list, wg
                    // keeps its previous value, and File.Exists then checks that value.
                    foreach (string cr in sc) wg = cr;
                    if (!File.Exists(wg) || !tr.ReadDocument(wg, true, true))
                    {
                        // wg is emptied before false is returned.
                        wg = "";
                        return false;
                    }
                }
                else return false;
            }
            catch
            {
                // Any exception from the clipboard or the document read is reported as
                // ExecutionFailure.
                tp.ou = Error.ExecutionFailure;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Adds the copied objects found on the clipboard to the edited objects. Use context menu for property manipulation
        /// </summary>
        /// <returns>False if nothing could be pasted</returns>
        public bool PasteCopiedObjects()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            uu = false;
            // ClipboardHasFiles validates the clipboard and fills wg. No editing state has changed
            // before this check, apart from tp.ou and uu.
            if (!ClipboardHasFiles ()) { tp.ou = Error.NoAnnotationFound; return false; }
            vx = false;
            multiSelectFlag = false;
            // wf.Items[0].Text is set to one of two aa.ag strings, chosen by tp.la.
            if (tp.la) wf.Items[0].Text = aa.ag.bjk();
            else wf.Items[0].Text = aa.ag.bjl();
            tp.annotationsModified = true;

            // Selection and draw points are cleared on both sides of PushUndoState. The pasted
            // objects are only added afterwards, so the pushed state is the one from before the
            // paste.
            ClearSelection();
            ClearDrawPoints();
            PushUndoState();
            ClearSelection();
            ClearDrawPoints();
            
            
            // The document is read a second time with its last argument false, and its objects are
            // then taken from tr.LoadedObjects. The result of this read becomes the return value.
            bool bRead = tr.ReadDocument(wg, true, false);
            // The code below uses ug and uh as the left and right edges of the loaded objects, and
            // ui and uj as their top and bottom, after GetBounds.
            GetBounds(tr.LoadedObjects, yo || movePositionToInsideClip_Resize);
            #region SHIFT
            // The offset moves the group's left and top edges onto mouseBlockPoint. For example,
            // mouseBlockPoint (100, 50) with ug=20 and ui=10 gives an offset of (80, 40) for every
            // point.
            int extrax = mouseBlockPoint.X - ug;
            int extray = mouseBlockPoint.Y - ui;
            if (tp.rn)
            {
                wq = KindOfEdit.None;
            }
            else
            {
                // A single loaded object sets EditKind to None and is selected on its own further
                // down. Several objects switch EditKind to Select and set ut and uu.
                if (tr.LoadedObjects.Count == 1)
                {
                    wq = EditKind = KindOfEdit.None;
                    
                }
                else if (tr.LoadedObjects.Count > 1)
                {
                    wq = EditKind = KindOfEdit.Select;
                    
                    ut = true;
                    uu = true;
                }
            }

            // With yo or movePositionToInsideClip_Resize set, the offset is clamped so the bounds
            // stay within 0..tp.X_LEN and 0..tp.Y_LEN. For example, ug=20, uh=220, X_LEN=300 and
            // extrax=150 give 370, so extrax becomes 80. The right and bottom checks run last, so
            // they win when the group is larger than the image.
            if (yo || movePositionToInsideClip_Resize)
            {
                if (ug + extrax < 0) extrax = -ug;
                if (uh + extrax > tp.X_LEN) extrax = tp.X_LEN - uh;
                if (ui + extray < 0) extray = -ui;
                if (uj + extray > tp.Y_LEN) extray = tp.Y_LEN - uj;
            }
            // id is the 1-based position the first pasted object will take in tx, matching the
            // 1-based numbering of adg groups.
            int id = tx.Count + 1;
            System.Collections.Generic.List<int> duplicategroup = new List<int> ();
            for (int i = 0; i < tr.LoadedObjects.Count; i++)
            {
                for (int j = 0; j < tr.LoadedObjects[i].DrawPoints.Length; j++)
                {
                    // Each point is offset by (extrax, extray) before the object is appended to
                    // tx.
                    tr.LoadedObjects[i].DrawPoints[j].X = tr.LoadedObjects[i].DrawPoints[j].X +extrax;
                    tr.LoadedObjects[i].DrawPoints[j].Y = tr.LoadedObjects[i].DrawPoints[j].Y + extray;
                }
                tx.Add(tr.LoadedObjects[i]);

                AddObjectImages(tr.LoadedObjects[i].Kind, tr.LoadedObjects[i].ImageFileName, tr.LoadedObjects[i].DrawPoints);
                // ur receives the 0-based index of each appended object, so every pasted object is
                // in the set that DeleteSelectedObjects removes.
                ur.Add(tx.Count - 1);
                if (adf)
                {
                    duplicategroup.Add (id);
                    id++;
                }
            }
            // When adf is set, all pasted objects form one new group in adg, and SelectMultiLines
            // receives that group's 1-based number.
            if (adf)
            {
                adg.Add(duplicategroup);
                SelectMultiLines(adg.Count);
            }
            
            // histObject is resized to tx.Count and zeroed, so whatever it held for earlier
            // objects is lost.
            Array.Resize(ref histObject, tx.Count);
            Array.Clear(histObject, 0, tx.Count);
            
            if (tr.LoadedObjects.Count == 1)
            {
                // SelectObject takes a 1-based index, so tx.Count selects the object just
                // appended.
                SelectObject(tx.Count);
            }
            // The change event is raised only when the second read succeeded. The objects are
            // added and tp is refreshed either way.
            if (bRead)
            {
                EventArgs e = new EventArgs();
                tp.OnAnnotationChanged(e);
            }
            tp.Refresh();
            return bRead;
            #endregion
        }
        /// <summary>
        /// Adds the copied objects found on the clipboard to the edited objects at the given position. Use context menu for property manipulation
        /// </summary>
        /// <returns>False if nothing could be pasted</returns>
        public bool PasteCopiedObjects (int x, int y)
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            // mouseBlockPoint becomes the target for the group's top-left corner in the offset
            // computed by the parameterless overload.
            mouseBlockPoint = new Point(x, y);
            return PasteCopiedObjects();
        }
        /// <summary>
        /// Removes selected edit_objects from annotation memory and adds edit_the previous edit_objects to undo collection
        /// </summary>
        /// <remarks>To remove objects after the save operation, EditClear method must be invoked after edited_objects are copied </remarks>
        /// <returns>False if invoked with readonly image</returns>
        public bool DeleteSelectedObjects()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;

            // An open text edit held in wb is closed before any objects are removed.
            if (wb != null) { EndTextEdit(); }
            // The call fails with NoAnnotationFound when there are no objects or when ur is empty.
            if (tx.Count == 0 || ur.Count == 0)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            // The undo state is pushed before DeleteMultipleObjectsPart1 rebuilds the lists.
            PushUndoState();
            DeleteMultipleObjectsPart1();
            multiSelectFlag = false;
            tp.Refresh();
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            return true;
        }
        /// <summary>
        /// Keeps only the entries of tx, wk and wl whose 0-based index is not in ur, preserving
        /// their order so the three lists stay aligned. It then renumbers or drops the 1-based
        /// group entries in adg to match.
        /// </summary>
        private void DeleteMultipleObjectsPart1()
        {
            System.Collections.Generic.List<EDIT_OBJECT> newedit_objects = new List<EDIT_OBJECT>();
            System.Collections.Generic.List<IMAGE_ARRAY> newimage_array = new List<IMAGE_ARRAY>();
            System.Collections.Generic.List<Image> newedited_image = new List<Image>();
            bool goright = false;
            if (ade)
            {
                goright = true;
            }
            // Each object is checked with a linear scan of ur, so the cost grows with tx.Count
            // times ur.Count.
            for (int i = 0; i < tx.Count; i++)
            {
                bool found = false;
                for (int j = 0; j < ur.Count; j++)
                {
                    if (i == ur[j])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    newedit_objects.Add(tx[i]);
                    newimage_array.Add(wk[i]);
                    newedited_image.Add(wl[i]);
                }
            }
            if (adg.Count > 0)
            {
                System.Collections.Generic.List<System.Collections.Generic.List<int>> newwl = new List<List<int>>();
                // When ade is set, the group numbered adj (1-based) is dropped. Every group whose
                // first entry exceeds the last entry of ur, along with all groups after it, is
                // shifted down by ur.Count, because extraright is never reset. For example,
                // ur=[0,1] turns a later group [5,6] into [3,4].
                if (goright)
                {
                    int extraright = 0;
                    for (int i = 0; i < adg.Count; i++)
                    {
                        System.Collections.Generic.List<int> group = new List<int>();
                        if (adg[i][0] > ur[ur.Count - 1])
                        {
                            extraright = ur.Count;
                        }
                        if ((i + 1) != adj)
                        {
                            for (int j = 0; j < adg[i].Count; j++)
                            {
                                group.Add(adg[i][j] - extraright);
                            }
                            newwl.Add(group);
                        }
                    }
                    adg.Clear();
                    adg = newwl;
                }
                else
                {
                    // Otherwise, an entry equal to a removed position ur[k]+1 is dropped, and any
                    // other entry is lowered once for each removed position below it. For example,
                    // ur=[1,3] turns [1,3,5] into [1,2,3] and [2,5] into [3]. Groups left empty
                    // are removed.
                    for (int i = 0; i < adg.Count; i++)
                    {
                        System.Collections.Generic.List<int> group = new List<int>();
                        for (int j = 0; j < adg[i].Count; j++)
                        {
                            int s = adg[i][j];
                            bool found = false;
                            for (int k = 0; k < ur.Count; k++)
                            {
                                if (adg[i][j] == ur[k] + 1)
                                {
                                    found = true;
                                    break;
                                }

                                if (adg[i][j] > ur[k] + 1)
                                {
                                    s--;
                                }
                            }
                            if (!found)
                            {
                                group.Add(s);
                            }
                        }
                        if (group.Count > 0)
                        {
                            newwl.Add(group);
                        }
                    }
                    adg.Clear();
                    adg = newwl;
                }
            }
            // ut and abx are cleared, and the old lists are cleared and trimmed before the
            // filtered lists replace them.
            ut = false;
            abx = false;
            tx.Clear();
            tx.TrimExcess();
            tx = newedit_objects;
            wk.Clear();
            wk.TrimExcess();
            wk = newimage_array;
            wl.Clear();
            wl.TrimExcess();
            wl = newedited_image;
            ClearMultiSelection();
            ClearSelection();
		    tp.Refresh();
        }
        /// <summary>
        /// Removes selected edit_objects from annotation memory and adds the previous edit_objects to undo collection
        /// </summary>
        /// <remarks>To remove objects after the save operation, EditClear method must be invoked after edited_objects are copied </remarks>
        /// <returns>False if invoked with readonly image</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool DeleteMultiSelectedObjects()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            // DeleteSelectedObjects repeats the read-only check and does all of the work.
            return DeleteSelectedObjects();
        }
        /// <summary>
        /// Moves the selected drawing to top of all edited annotation at available annotation frame
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool MoveToFront()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }

            // A text or stamp edit is committed through EndTextEdit when wz, afs and wb are all
            // set, before the object is moved.
            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (wz && afs && wb != null) EndTextEdit();
            }
            tp.ou = Error.Success;
            // Z-order moves are refused with ExecutionFailure while any group exists in adg. These
            // moves change positions in tx without renumbering the 1-based group entries.
            if(adg.Count>0)
            {
                tp.ou = Error.ExecutionFailure;
                return false;
            }
            // xp is the 1-based position of selectedObject in tx, and a value below 1 is refused
            // as NoAnnotationFound.
            if (tx.Count < 1 || xp < 1)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            PushUndoState();
            // The entry at xp-1 is removed and selectedObject is appended, and wk and wl move
            // their entries in the same way. For example, with four objects and xp=2, index 1
            // moves to index 3 and xp becomes 4.
            tx.RemoveAt(xp - 1);
            tx.Add(selectedObject);
            IMAGE_ARRAY copy_array = wk[xp - 1];
            wk.RemoveAt(xp - 1); wk.Add(copy_array);
            Image copy_image = wl[xp - 1];
            wl.RemoveAt(xp - 1); wl.Add(copy_image);
            xp = tx.Count;
            // ur is reset to hold only the moved object's new 0-based index.
            ur.Clear();
            ur.Add(xp - 1);
            // wn follows the moved object only when it is nonzero.
            if (wn !=0) wn = xp;
            ux = 10;
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            tp.Refresh();
            return true;
        }
        /// <summary>
        /// Moves the selected drawing one step forward all edited annotation at available annotation frame
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool MoveForwardOne()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }

            if (adg.Count>0)
            {
                tp.ou = Error.ExecutionFailure;
                return false;
            }

            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (wz && afs && wb != null) EndTextEdit();
            }
            tp.ou = Error.Success;
            if (tx.Count < 1 || xp < 1)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            // An object already at the top is reported as NoAnnotationFound, and no undo state is
            // pushed.
            if (xp == tx.Count)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            PushUndoState();
            // After RemoveAt(xp-1), inserting at xp places the object one step higher. For
            // example, [A,B,C,D] with xp=2 becomes [A,C,B,D], and xp becomes 3.
            tx.RemoveAt(xp - 1);
            tx.Insert(xp, selectedObject);
            IMAGE_ARRAY copy_array = wk[xp - 1];
            wk.RemoveAt(xp - 1); wk.Insert(xp, copy_array);
            Image copy_image = wl[xp - 1];
            wl.RemoveAt(xp - 1); wl.Insert(xp, copy_image);
            xp++;
            ur.Clear();
            ur.Add(xp - 1);
            if (wn != 0) wn = xp;
            ux = 10;
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            tp.Refresh();
            return true;
        }
        /// <summary>
        /// Moves the selected drawing to bottom of all edited annotation at available annotation frame
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool MoveToBack()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }

            if (adg.Count > 0)
            {
                tp.ou = Error.ExecutionFailure;
                return false;
            }

            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (wz && afs && wb != null) EndTextEdit();
            }
            tp.ou = Error.Success;
            // An object already at the bottom is not refused. The order stays the same, but an
            // undo state is still pushed and the change event is raised.
            if (tx.Count < 1 || xp < 1)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            PushUndoState();
            tx.RemoveAt(xp - 1);
            // Inserting at 0 puts the object first in tx, and xp becomes 1. For example, [A,B,C]
            // with xp=3 becomes [C,A,B].
            tx.Insert(0, selectedObject);
            IMAGE_ARRAY copy_array = wk[xp - 1];
            wk.RemoveAt(xp - 1); wk.Insert(0, copy_array);
            Image copy_image = wl[xp - 1];
            wl.RemoveAt(xp - 1); wl.Insert(0, copy_image);
            xp = 1;
            ur.Clear();
            ur.Add(xp - 1);
            if (wn != 0) wn = xp;
            ux = 10;
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            tp.Refresh();
            return true;
        }
        /// <summary>
        /// Moves the selected drawing one step backward all edited annotation at available annotation frame
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool MoveBackOne()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            if (adg.Count > 0)
            {
                tp.ou = Error.ExecutionFailure;
                return false;
            }

            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (wz && afs && wb != null) EndTextEdit();
            }
            tp.ou = Error.Success;
            // xp <= 1 covers both the case with no selection and the case where the object is
            // already at the bottom.
            if (tx.Count < 1 || xp <= 1)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            PushUndoState();
            // Removing at xp-1 and inserting at xp-2 moves the object one step down. For example,
            // [A,B,C,D] with xp=3 becomes [A,C,B,D], and xp becomes 2.
            tx.RemoveAt(xp - 1);
            tx.Insert(xp - 2, selectedObject);
            IMAGE_ARRAY copy_array = wk[xp - 1];
            wk.RemoveAt(xp - 1); wk.Insert(xp - 2, copy_array);
            Image copy_image = wl[xp - 1];
            wl.RemoveAt(xp - 1); wl.Insert(xp - 2, copy_image);
            xp--;
            ur.Clear();
            ur.Add(xp - 1);
            if (wn != 0) wn = xp;
            ux = 10;
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            tp.Refresh();
            return true;
        }
        /// <summary>
        /// Gets and retains the last state of edited_objects and images 
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool Undo()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            adl = false;
            ux = 100;
            // Undo handles three cases in priority order. When vy is set, the last point in ty is
            // dropped. Otherwise, when ago is set, ago and uy are cleared and ty is emptied.
            // Otherwise, a snapshot is restored from wh.
            if (vy)
            {
                if (ty.Count > 0)
                {
                    ty.RemoveAt(ty.Count - 1);
                    // ty is emptied and vy turned off when its last point is removed, or when adc
                    // holds together with acu or adk. Otherwise, ub and ud take the new last
                    // point.
                    if (ty.Count == 0 || (adc && (acu || adk)))
                    {
                        vy = false;
                        ty.Clear();
                        ty.TrimExcess();
                        ClearMultiSelection();
                    }
                    else
                    {
                        ub = ty[ty.Count - 1].X;
                        ud = ty[ty.Count - 1].Y;
                    }
                }
                if (acu) acy = false;
                if (adk) adl = false;
            }
            else if (ago)
            {
                ago = false;
                uy = false;
                ty.Clear();
                ty.TrimExcess();
            }
            else
            {
                // An empty wh stack means there is nothing to restore, so the call fails with
                // NoAnnotationFound.
                if (wh.Count == 0)
                {
                    tp.ou = Error.NoAnnotationFound;
                    return false;
                }
                else
                {
                    ago = false;
                    // New lists holding the current tx entries and the current adg groups are
                    // pushed onto wi and adi for Redo. The inner group lists are shared with adg,
                    // not copied.
                    List<EDIT_OBJECT> temp = new List<EDIT_OBJECT>();
                    for (int i = 0; i < tx.Count; i++) temp.Add(tx[i]);
                    wi.Add(temp);

                    List<List<int>> temp3 = new List<List<int>>();
                    for (int i = 0; i < adg.Count; i++) temp3.Add(adg[i]);
                    adi.Add(temp3);
                    if (tx.Count == 1 && wh.Count == 0)
                    {
                        tx.Clear();
                        tx.TrimExcess();
                        wk.Clear();
                        wk.TrimExcess();
                        wl.Clear();
                        wl.TrimExcess();
                        moused_on_control = new System.Drawing.Point(-99999, -99999);
                        ub = 0;uc = 0;ud = 0;ue = 0;ve = 0;vf = 0;
                        
                        ResetMouseState(); ResetEditState ();
                        if (wb != null) EndTextEdit();
                        vz = false;
                    }
                    else
                    {
                        // tx and adg take the tops of wh and adh. wk and wl are then emptied and
                        // rebuilt object by object through AddObjectImages, and finally the used
                        // stack entries are popped.
                        tx = wh[wh.Count - 1];
                        adg = adh[adh.Count - 1];
                        wk.Clear();
                        wk.TrimExcess();
                        wl.Clear();
                        wl.TrimExcess();
                        
                        for (int i = 0; i < tx.Count; i++)
                        {
                            AddObjectImages(tx[i].Kind, tx[i].ImageFileName, tx[i].DrawPoints);
                        }

                        ub = 0; uc = 0; ud = 0; ue = 0;
                        wh.RemoveAt(wh.Count - 1);
                        adh.RemoveAt(adh.Count - 1);
					}
                }
            }
	        // Every path that reaches here clears the selection and draw points, resets ux to 0,
	        // and closes any text edit before raising the change event. Undo does not refresh tp
	        // itself.
	        ClearSelection();
            ClearDrawPoints();
            ux = 0;
            if (wb != null) EndTextEdit();
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            return true;
        }

        /// <summary>
        /// Retrieves the last event of undo operation  
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool Redo()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            // An empty wi stack means there is nothing to redo.
            if (wi.Count == 0)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            ux = 100;
            // Redo mirrors Undo. The current tx and adg go onto wh and adh, the tops of wi and adi
            // become current, and wk and wl are rebuilt from them.
            System.Collections.Generic.List<EDIT_OBJECT> temp = new System.Collections.Generic.List<EDIT_OBJECT>();
            for (int i = 0; i < tx.Count; i++) temp.Add(tx[i]);
            wh.Add(temp);

            System.Collections.Generic.List<List<int>> temp2 = new List<List<int>>();
            for (int i = 0; i < adg.Count; i++) temp2.Add(adg[i]);
            adh.Add(temp2);

            tx = wi[wi.Count - 1];
            adg = adi[adi.Count - 1];

            wk.Clear();
            wk.TrimExcess();
            wl.Clear();
            wl.TrimExcess();
            for (int i = 0; i < tx.Count; i++)
            {
                AddObjectImages(tx[i].Kind, tx[i].ImageFileName, tx[i].DrawPoints);
            }

            wi.RemoveAt(wi.Count - 1);
            adi.RemoveAt(adi.Count - 1);
            ClearSelection();
            ClearDrawPoints();
            if (wb != null) EndTextEdit();
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            return true;
        }
        /// <summary>
        /// Shows a dialog for setting properties of the selected object
        /// </summary>
        public bool ShowPropertyDialog()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            if (selectedObject.Kind == KindOfEdit.Text || selectedObject.Kind == KindOfEdit.Stamp)
            {
                if (wz == true && afs == true && wb != null) EndTextEdit();
            }
            // xp of 0 means no object is selected.
            if (xp == 0)
            {
                tp.ou = Error.NoAnnotationFound;
                return false;
            }
            

            // When yw is set, it replaces the built-in dialogs and its result alone decides the
            // return. This path skips EndDraw and SelectObject, and any exception is reported as
            // ReadOnlyImage.
            if (yw != null)
            {
                try
                {
                    if (yw.ShowDialog() == DialogResult.OK) { return true; }
                    else
                    {
                        tp.ou = Error.Cancelled;
                        return false;
                    }
                }
                catch { tp.ou = Error.ReadOnlyImage;return false; }
            }
            else
            {
                // Otherwise, the dialog is chosen by selectedObject.Kind. Each one is created with
                // tp, shown modally, and disposed before the result is checked.
                DialogResult flag = DialogResult.Cancel;
                switch (selectedObject.Kind)
                {
                    case KindOfEdit.Rectangle:
                    case KindOfEdit.Ellipse:
                    case KindOfEdit.RoundRectangle:
                        ik_form_shape_property = new IkShapePropertyDialog(tp);
                        flag = ik_form_shape_property.ShowDialog();
                        ik_form_shape_property.Dispose();
                        break;
                    case KindOfEdit.Text:
                    case KindOfEdit.Stamp:
                        ik_form_text_property = new IkTextPropertyDialog(tp);
                        flag = ik_form_text_property.ShowDialog();
                        ik_form_text_property.Dispose();
                        break;
                    case KindOfEdit.Image:
                        // The image file name and refine flag are captured before the dialog. On
                        // OK, va records whether either of them changed.
                        string fs = selectedObject.ImageFileName;
                        bool fq = selectedObject.RefinePasteImage;
                        ik_form_image_property = new IkImagePropertyDialog(tp);
                        flag = ik_form_image_property.ShowDialog();
                        ik_form_image_property.Dispose();
                        if (flag == DialogResult.OK)
                        {
                            if (selectedObject.ImageFileName != fs || selectedObject.RefinePasteImage != fq) va = true;
                            else va = false;
                        }
                        break;
                    default:
                        // All other kinds show the dialog created by new aa.B(tp). On OK, ty is
                        // reloaded from the object's draw points.
                        tt = new aa.B(tp);
                        flag = tt.ShowDialog();
                        tt.Dispose();
                        if (flag == DialogResult.OK)
                        {
                            ty.Clear();
                            ty.TrimExcess();
                            for (int i = 0; i < selectedObject.DrawPoints.Length; i++) ty.Add(new System.Drawing.Point(selectedObject.DrawPoints[i].X, selectedObject.DrawPoints[i].Y));
                        }
                        break;
                }

                // On OK, ux is set to 20 and ve to the object's angle before EndDraw and
                // SelectObject are called for position xp.
                if (flag == DialogResult.OK)
                {
                    ux = 20;
                    ve = selectedObject.Angle;
                    EndDraw(xp);
                    SelectObject(xp);
                    tp.Refresh();
                    return true;
                }
                else
                {
                    tp.ou = Error.Cancelled;
                    return false;
                }
            }
        }
        /// <summary>
        /// Saves edited_objects to filename exists at ImageKit.AnnotationFile
        /// </summary>
        /// <returns>Returns False if invoked with readonly image</returns>
        public bool SaveAnnotationFile()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            // Besides the tp.rn check, editEnabled must be on. The write goes to
            // annotationFileName, and its result is returned.
            if (!editEnabled)
            {
                tp.ou = Error.ReadOnlyImage;
                return false;
            }
            return tr.WriteDocument(annotationFileName, false);
        }
        /// <summary>
        /// Loads previously saved edited_objects from filename exists at ImageKit.AnnotationFile and adds them to the edited objects
        /// </summary>
        /// <returns>Returns False if AnnotationFile is ReadOnly</returns>
        public bool LoadAnnotationFile()
        {
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            tp.ou = Error.Success;
            if (!editEnabled)
            {
                tp.ou = Error.ReadOnlyImage;
                return false;
            }
            if (wb != null) EndTextEdit();
            vx = false;

            tp.annotationsModified = true;
            // moused_on_control is moved to (-99999, -99999), the same value Undo uses when it
            // empties everything.
            moused_on_control = new System.Drawing.Point(-99999, -99999);
            // Loaded objects are appended to the existing tx without pushing an undo state. They
            // are appended even when ReadDocument returns false.
            bool flag = tr.ReadDocument(annotationFileName, false, false);
            for (int i = 0; i < tr.LoadedObjects.Count; i++)
            {
                tx.Add(tr.LoadedObjects[i]);
                AddObjectImages(tr.LoadedObjects[i].Kind, tr.LoadedObjects[i].ImageFileName, tr.LoadedObjects[i].DrawPoints);
            }

            tp.Refresh();
            // The event carries the object count and the last object's points. It is raised
            // whenever tx is non-empty after loading, even if nothing new was read.
            if (tx.Count > 0)
            {
                AnnotationDrawEventArgs e = new AnnotationDrawEventArgs(tx.Count, tx[tx.Count - 1].DrawPoints);
                tp.OnAnnotationChanged (e);
            }
            return flag;
        }
        /// <summary>
        /// Draws the edited objects onto the image
        /// </summary>
        public bool DrawEditedObjectsToImage()
        {
            tp.ou = Error.Success;
            if (tp.rn) { tp.ou = Error.ReadOnlyImage; return false; }
            if (!tp.b()) { tp.__n4b227777d4dd1fc61c6f884f(); return false; }
            // With acj set, only the selection is burned in, so the call fails when neither xp nor
            // ur selects anything.
            if (tx.Count == 0 || (acj && xp == 0 && ur.Count == 0)) { tp.ou = Error.NoAnnotationFound; return false; }
            // Images with this one pixel format are refused with Failure.
            if (tp.currentImage.PixelFormat == (PixelFormat)8207) { tp.ou = Error.Failure; return false; }
            if (wb != null) EndTextEdit();
            tp.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            bool flag = false;
            // BurnInObjects may set tp.ou itself. The catch replaces the code only when it still
            // reads Success.
            try { flag = BurnInObjects(acj); }
            catch
            {
                if (tp.ou == Error.Success) tp.ou = Error.ExecutionFailure;
                flag = false;
            }
            // After a successful draw, the drawn objects are removed: only the selected ones when
            // acj is set, otherwise through ClearAllObjects().
            if (flag && ack)
            {
                if (acj) DeleteSelectedObjects();
                else ClearAllObjects();
            }
            else
            {
                vx = false;
                tp.Refresh();
            }
            tp.Refresh();
            tp.Cursor = tp.defaultCursor;
            EventArgs e = new EventArgs();
            tp.OnAnnotationChanged(e);
            // A successful draw ends with Success in tp.ou, whatever the delete or clear step left
            // there.
            if (flag) tp.ou = Error.Success;
            return flag;
        }
        #endregion

        #region DataBinding Methods
        /// <summary>
        /// Copies tx[xp-1] into selectedObject and stores in abz the ratio dx/dy between its first
        /// two draw points. For example, (0,0) and (30,10) give 3.0. Equal Y values give 0, which
        /// avoids a division by zero. At least two draw points are needed.
        /// </summary>
        private void SetContextParameters()
        {
            if (xp < 1)
            {
                ClearEditObject();
                return;
            }
            selectedObject = tx[xp - 1];
            if (selectedObject.DrawPoints[1].Y == selectedObject.DrawPoints[0].Y)
            {
                abz = 0;
                return;
            }
            abz = (selectedObject.DrawPoints[1].X - selectedObject.DrawPoints[0].X) * 1d / (selectedObject.DrawPoints[1].Y - selectedObject.DrawPoints[0].Y);
        }
        /// <summary>
        /// Copies the angle into ve and rewrites the image file name. For line kinds, it also
        /// reloads ty from the draw points.
        /// </summary>
        private void SetEditKind()
        {
            ve = selectedObject.Angle;
            string s = tx[xp - 1].ImageFileName;
            int l = s.Length;
            // The last four characters are compared with aa.ag.ayv(). When they match, they are
            // removed and the rest is expanded with Path.GetFullPath. Names of four characters or
            // fewer are left unchanged.
            if (l > 4 && s.Remove(0, l - 4) == aa.ag.ayv()) s = Path.GetFullPath(s.Remove(l - 4));
            selectedObject.ImageFileName = s;

            if (IsLineKind(selectedObject.Kind))
            {
                ty.Clear();
                ty.TrimExcess();
                for (int i = 0; i < selectedObject.DrawPoints.Length; i++) ty.Add(new System.Drawing.Point(selectedObject.DrawPoints[i].X, selectedObject.DrawPoints[i].Y));
            }
        }
        private bool CheckEditObjects()
        {
            // Returns false with NoAnnotationFound when xp is 0. Otherwise, it refreshes
            // selectedObject and abz through SetContextParameters.
            bool flag = true;
            tp.ou = Error.Success;
            if (xp == 0)
            {
                tp.ou = Error.NoAnnotationFound;
                flag = false;
            }
            else
            {
                SetContextParameters();
            }
            return flag;
        }
        private void EditObjectChanged()
        {
            // ux becomes 99 unless it already holds 80. EndDraw and SelectObject are then called
            // for position xp, and tp is refreshed.
            if (ux != 80) ux = 99;
            EndDraw(xp);
            SelectObject(xp);
            tp.Refresh();
        }
        /// <summary>
        /// Decides whether a point set can form an object of kind k. It needs at least two points,
        /// or three for a polygon, and nonzero width and height for rectangles, ellipses and round
        /// rectangles. For example, (10,10)-(10,40) is refused for a rectangle.
        /// </summary>
        private bool RefineObject(System.Drawing.Point[] p, KindOfEdit k, bool pasteimageapplyrefine, bool textapplyrefine )
        {
        
                    if (p.Length < 2) return false;
                    if (k == KindOfEdit.Polygon && p.Length < 3) return false;
                    switch (k)
                    {
                        case KindOfEdit.Rectangle:
                        case KindOfEdit.Ellipse:
                        case KindOfEdit.RoundRectangle:
                            if (p[0].X == p[1].X || p[0].Y == p[1].Y) return false;
                            break;
                        case KindOfEdit.Image:
                            if (p[0].X == p[1].X || p[0].Y == p[1].Y) return false;
                            // With pasteimageapplyrefine set, an image box must also run from
                            // top-left to bottom-right.
                            if (pasteimageapplyrefine)
                            {
                                if (p[0].X > p[1].X || p[0].Y > p[1].Y) return false;
                            }
                            break;
                        case KindOfEdit.Text:
                        case KindOfEdit.Stamp:
                            // Text and stamp boxes are checked for zero size only when
                            // textapplyrefine is set. Kinds not listed pass once the point counts
                            // hold.
                            if (textapplyrefine)
                            {
                                if (p[0].X == p[1].X || p[0].Y == p[1].Y) return false;
                            }
                            break;
                    }
                

            return true;
        }
        /// <summary>
        /// Projects (x, y) onto a line through (originx, originy) whose slope comes from p[0] and
        /// p[1], with m = dx/dy in floating point. m is taken as 1 when either difference is zero.
        /// </summary>
        private System.Drawing.Point RefineObject(System.Drawing.Point[] p, int originx, int x, int originy, int y)
        {
            System.Drawing.Point newpoint = new System.Drawing.Point();
            double m = 1;
            if (p[1].X != p[0].X && p[1].Y != p[0].Y)
            {
                m = (p[1].X - p[0].X) / (p[1].Y - p[0].Y * 1d);
            }
            // When m >= 1, x is kept and y is derived; otherwise y is kept and x is derived. For
            // example, p (0,0)-(40,20) gives m=2, and origin (0,0) with x=10 gives (10,5).
            // Convert.ToInt32 rounds halves to even.
            if (m >= 1)
            {
                newpoint.X = x;
                newpoint.Y = originy + System.Convert.ToInt32((x - originx) / m);
            }
            else
            {
                newpoint.Y = y;
                newpoint.X = originx + System.Convert.ToInt32((y - originy) * m);
            }
            return newpoint;
        }

        #region DataBindingMethods
        /// <summary>
        /// Rotates all points of edit_object
        /// </summary>
        /// <param name="setAngle">New angle of the selected object</param>
        /// <remarks>setAngle is in radians</remarks>
        /// <returns>Returns false if edit object is not available</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectAngle(float setAngle)
        {
            if (!CheckEditObjects()) return false;
            SetEditKind();
            // An unchanged angle does nothing but still returns true. Line uses SetLineAngle,
            // other line kinds use RotatePointsToAngle, and the remaining kinds only set ve before
            // EditObjectChanged.
            if (selectedObject.Angle != setAngle)
            {
                if (selectedObject.Kind == KindOfEdit.Line)
                {
                    SetLineAngle(setAngle);
                }
                else if (IsLineKind(selectedObject.Kind))
                {
                    
                        RotatePointsToAngle(setAngle);
                    
                }
                else
                    ve = setAngle;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets drawing and filling of shapes
        /// </summary>
        /// <param name="setFCol">Applies ForeColor</param>
        /// <param name="setBCol">Applies BackColor</param>
        /// <remarks>Available only for rectangles and ellipses</remarks>
        /// <returns>Returns false if edit object is not available</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectColors(System.Drawing.Color setFCol, System.Drawing.Color setBCol)
        {
            tp.ou = Error.Success;
            // Stops at the first setter that fails, so an earlier colour may already be applied
            // when false is returned. For example, a Line takes the fore colour and then fails on
            // the back colour with NotApplicableForImage.
            if (!SetSelectedObjectColor(setFCol)) return false;
            if (!SetSelectedObjectBackColor(setBCol)) return false;
            return true;
        }
        /// <summary>
        /// Sets drawing, filling and border colors of shapes
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectColors(System.Drawing.Color setFCol, System.Drawing.Color setBCol, Color setBdrCol)
        {
            tp.ou = Error.Success;
            if (!SetSelectedObjectColor(setFCol)) return false;
            if (!SetSelectedObjectBackColor(setBCol)) return false;
            // SetBorderColor runs only after both the fore and back colours have succeeded.
            if (!SetBorderColor(setBdrCol)) return false;
            return true;
        }
        /// <summary>
        /// Sets drawing of shapes
        /// </summary>
        /// <param name="setColor">Applies ForeColor</param>
        /// <returns>Returns false if edit object is not available</returns>
        private bool SetSelectedObjectColor(System.Drawing.Color setColor)
        {
            if (!CheckEditObjects()) return false;
            // Images take no fore colour. Other kinds are redrawn only when the colour actually
            // differs.
            if (selectedObject.Kind == KindOfEdit.Image) { tp.ou = Error.NotApplicableForImage; return false; }
            SetEditKind();
            if (selectedObject.ForeColor != setColor)
            {
                selectedObject.ForeColor = setColor;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets opacity of drawing of shapes
        /// </summary>
        /// <param name="setOpacity">Applies ForeColorOpacity</param>
        /// <returns>Returns false if edit object is not available</returns>
        private bool SetSelectedObjectColorOpacity(int setOpacity)
        {
            if (!CheckEditObjects()) return false;
            SetEditKind();
            // No kind is refused here, so images accept an opacity value too. A redraw happens
            // only on an actual change.
            if (selectedObject.ForeColorOpacity != setOpacity)
            {
                selectedObject.ForeColorOpacity = setOpacity;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets filling of shapes
        /// </summary>
        /// <param name="setBCol">Applies BackColor</param>
        /// <returns>Returns false if edit object is not available</returns>
        private bool SetSelectedObjectBackColor(System.Drawing.Color setBCol)
        {
            if (!CheckEditObjects()) return false;
            // Lines and images are both refused with NotApplicableForImage.
            if (selectedObject.Kind == KindOfEdit.Line || selectedObject.Kind == KindOfEdit.Image) { tp.ou = Error.NotApplicableForImage; return false; }
            SetEditKind();
            if (selectedObject.BackColor != setBCol)
            {
                selectedObject.BackColor = setBCol;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets opacity of filling of shapes
        /// </summary>
        /// <param name="setOpacity">Applies BackColorOpacity</param>
        /// <returns>Returns false if edit object is not available</returns>
        private bool SetSelectedObjectBackColorOpacity(int setOpacity)
        {
            if (!CheckEditObjects()) return false;
            // The same refusal as for the back colour applies to lines and images.
            if (selectedObject.Kind == KindOfEdit.Line || selectedObject.Kind == KindOfEdit.Image) { tp.ou = Error.NotApplicableForImage; return false; }
            SetEditKind();
            if (selectedObject.BackColorOpacity != setOpacity)
            {
                selectedObject.BackColorOpacity = setOpacity;
                EditObjectChanged();
            }
            return true;
        }

        /// <summary>
        /// Sets pen width
        /// </summary>
        /// <param name="setWidth">Width of pen</param>
        /// <remarks>Between 1 and 10</remarks>
        /// <returns>Returns false if edit object is not available</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectPenWidth(int setWidth)
        {
            if (!CheckEditObjects()) return false;
            // Images are refused. The width is stored as given, and EditObjectChanged runs only
            // when it differs from the current one.
            if (selectedObject.Kind == KindOfEdit.Image) { tp.ou = Error.NotApplicableForImage; return false; }
            SetEditKind();
            if (selectedObject.PenWidth != setWidth)
            {
                selectedObject.PenWidth = setWidth;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets filling of shapes
        /// </summary>
        /// <param name="setFill">On or off</param>
        /// <remarks>Not available for images, lines and polylines</remarks>
        /// <returns>Returns false if edit object is not available</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectFill(bool setFill)
        {
            if (!CheckEditObjects()) return false;
            // Fill is refused for images, lines and polylines. All other kinds accept it.
            if (selectedObject.Kind == KindOfEdit.Image || selectedObject.Kind == KindOfEdit.Line || selectedObject.Kind == KindOfEdit.Polyline) { tp.ou = Error.NotApplicableForImage; return false; }
            SetEditKind();
            if (selectedObject.Fill != setFill)
            {
                selectedObject.Fill = setFill;
                EditObjectChanged();
            }
            return true;
        }
        /// <summary>
        /// Sets a list of points
        /// </summary>
        /// <param name="ptList">Points of selected drawing</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetSelectedObjectDrawPoints(List<System.Drawing.Point> ptList)
        {
            // The list is copied element by element into an array for SetDrawPoints. An empty list
            // yields an empty array, and a null list throws at ptList.Count.
            System.Drawing.Point[] p = new System.Drawing.Point[ptList.Count];
            for (int i = 0; i < ptList.Count; i++) p[i] = ptList[i];
            return SetDrawPoints(p );
        }

        #endregion DataBindingMethods
        #endregion

    }
}
