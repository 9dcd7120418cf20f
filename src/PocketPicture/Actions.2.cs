using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// The four selection commands share the parent name "Selection2", which groups them together;
	/// ImageName is a lookup key and need not match Name.
	/// </summary>
	internal class RotateLeftAction : Action
	{
		public RotateLeftAction()
		{
			Name = "Rotate left";
			ImageName = "RotateLeftAction";
			ParentName = "Selection2";
			// The line break splits the hint over two lines.
			Hint = "Rotate selection left\r\n(counterclockwise)";
		}

		public override void DoAction()
		{
			if (Form.Mode is SelectionTool)
			{
				SelectionTool tool = (SelectionTool)Form.Mode;

				if ((tool.State == SelectionTool.StateType.NoSelection)
					|| (tool.State == SelectionTool.StateType.HasFirstPoint))
				{
					MessageBox.Show("At first you must select an area");
					return;
				}

				tool.RotateFlip(RotateFlipType.Rotate270FlipNone);
			}
			else
			{
				MessageBox.Show("At first you must select an area");
			}

			base.DoAction();
		}
	}

	internal class RotateRightAction : Action
	{
		public RotateRightAction()
		{
			Name = "Rotate right";
			ImageName = "RotateRightAction";
			ParentName = "Selection2";
			Hint = "Rotate selection right\r\n(clockwise)";
		}

		public override void DoAction()
		{
			if (Form.Mode is SelectionTool)
			{
				SelectionTool tool = (SelectionTool)Form.Mode;

				if ((tool.State == SelectionTool.StateType.NoSelection)
					|| (tool.State == SelectionTool.StateType.HasFirstPoint))
				{
					MessageBox.Show("At first you must select an area");
					return;
				}

				tool.RotateFlip(RotateFlipType.Rotate90FlipNone);
			}
			else
			{
				MessageBox.Show("At first you must select an area");
			}

			base.DoAction();
		}
	}

	internal class FlipHorizontalAction : Action
	{
		public FlipHorizontalAction()
		{
			Name = "Flip horizontally";
			ImageName = "FlipHorizontallyAction";
			ParentName = "Selection2";
			Hint = "Flip selection horizontally";
		}

		public override void DoAction()
		{
			if (Form.Mode is SelectionTool)
			{
				SelectionTool tool = (SelectionTool)Form.Mode;

				if ((tool.State == SelectionTool.StateType.NoSelection)
					|| (tool.State == SelectionTool.StateType.HasFirstPoint))
				{
					MessageBox.Show("At first you must select an area");
					return;
				}

				tool.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			else
			{
				MessageBox.Show("At first you must select an area");
			}

			base.DoAction();
		}
	}

	internal class FlipVerticalAction : Action
	{
		public FlipVerticalAction()
		{
			Name = "Flip vertically";
			ImageName = "FlipVerticallyAction";
			ParentName = "Selection2";
			Hint = "Flip selection vertically";
		}

		public override void DoAction()
		{
			if (Form.Mode is SelectionTool)
			{
				SelectionTool tool = (SelectionTool)Form.Mode;

				if ((tool.State == SelectionTool.StateType.NoSelection)
					|| (tool.State == SelectionTool.StateType.HasFirstPoint))
				{
					MessageBox.Show("At first you must select an area");
					return;
				}

				tool.RotateFlip(RotateFlipType.RotateNoneFlipY);
			}
			else
			{
				MessageBox.Show("At first you must select an area");
			}

			base.DoAction();
		}
	}
}
