/*
 * Four selection actions, each filling its display text in the constructor and, on DoAction,
 * passing one RotateFlipType to Form.SelectionTool.RotateFlip before calling the base DoAction.
 * All four share the parent name "Selection2".
 */
using System;
using System.Drawing;

namespace SolriLia.PocketPicture
{
	internal class RotateLeftAction : Action
	{
		public RotateLeftAction()
		{
			Name = "Rotate left";
			ImageName = "RotateLeftAction";
			ParentName = "Selection2";
			Hint = "Rotate selection left\r\n(counterclockwise)";
		}

		public override void DoAction()
		{
			// Rotate270FlipNone turns the selection 270 degrees clockwise, which equals the 90
			// degree counterclockwise turn the hint promises.
			Form.SelectionTool.RotateFlip(RotateFlipType.Rotate270FlipNone);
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
			Form.SelectionTool.RotateFlip(RotateFlipType.Rotate90FlipNone);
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
			// RotateNoneFlipX mirrors across the vertical axis, swapping left and right.
			Form.SelectionTool.RotateFlip(RotateFlipType.RotateNoneFlipX);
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
			// RotateNoneFlipY mirrors across the horizontal axis, swapping top and bottom.
			Form.SelectionTool.RotateFlip(RotateFlipType.RotateNoneFlipY);
			base.DoAction();
		}
	}
}
