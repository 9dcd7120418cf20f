/*
 * Undo and redo actions. Undo is a submenu without images or a default tool, with redo placed
 * under it through ParentName. Undo cancels the current mode's operation when it can, otherwise it
 * undoes.
 */
using System;

namespace SolriLia.PocketPicture
{
    public class UndoAction : ToolCollection
    {
        public UndoAction(ToolMenu[] menus)
            : base("Undo", "Undo", false, menus, "Undo", null)
        {
        }

        public override void DoAction()
        {
            // A cancellable operation takes priority, so that press cancels it and does not also
            // call DoUndo.
            if (Form.Mode.CanCancel())
            {
                Form.Mode.Cancel();
            }
            else
            {
                Form.DoUndo();
            }

            if (Form.ShowRedo)
            {
                base.DoAction();
            }
        }
    }

    public class RedoAction : Action
    {
        public RedoAction()
        {
            this.Name = "Redo";
            this.ImageName = "Redo";
            this.Hint = "Redo";
            this.ParentName = "Undo";
        }

        public override void DoAction()
        {
            Form.DoRedo();
            base.DoAction();
        }
    }
}
