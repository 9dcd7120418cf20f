using System;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using SolriLia.CommonLibrary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace SolriLia.PocketPicture
{
	/// <summary>
	/// This is main form for PocketPictureSI application. 
	/// </summary>
	public class PocketPictureForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Tells whether the side the tool band docks along is long enough for the wider layouts.
		/// </summary>
		public enum LongOrShortSide
		{
			LongSide,
			ShortSide
		}

		#region Settable locations
		
		/// <summary>
		/// This is application registry key.
		/// </summary>
		public const string RegKey = @"HKEY_CURRENT_USER\Software\PocketPicture";

		/// <summary>
		/// Stack of undo.
		/// </summary>
		private List<Bitmap> undoStack = new List<Bitmap>();

		/// <summary>
		/// Stack of redo.
		/// </summary>
		private List<Bitmap> redoStack = new List<Bitmap>();

		/// <summary>
		/// This is bitmap that represents modification made since last undo. It is not part of undo.
		/// </summary>
		private Bitmap lastModifications;

		/// <summary>
		/// This is a name of file, from which current image was loaded, or to which it was
		/// last saved.
		/// </summary>
		private string fileName;
		
		/// <summary>
		/// Current tool for applying to picture clicks.
		/// </summary>
		private PaintTool mode;

		/// <summary>
		/// Pen width for pencil tool.
		/// </summary>
		private int penWidth;

		/// <summary>
		/// All menus of program, by their names.
		/// </summary>
		private Dictionary<string, ToolMenu> menus = new Dictionary<string, ToolMenu>();

		/// <summary>
		/// Last selected color. This is inner variable, use public PaletteSelectedColor.
		/// </summary>
		private Color selectedColor = Color.White;

		/// <summary>
		/// Action reponsible for selection of tool for FloodFill feature.
		/// </summary>
		private Action selectedPen;

		/// <summary>
		/// Is our image is different from image, which we last worked with (saved or opened
		/// earlier).
		/// </summary>
		private bool hasUnsavedModifications;

		/// <summary>
		/// Max depth of undo buffer.
		/// </summary>
		private int undoStackDepth = 5;

		/// <summary>
		/// Tool tool we set as soon as user presses some button (not color selection, view
		/// palette and other temporary buttons).
		/// </summary>
		private PaintTool defaultMode;

		/// <summary>
		/// Way of docking common tool panel.
		/// </summary>
		private ToolDockDirection toolPanelDockDirection = ToolDockDirection.Left;

		/// <summary>
		/// Way of docking palette control.
		/// </summary>
		private ToolDockDirection paletteDockDirection = ToolDockDirection.Left;

		/// <summary>
		/// Number of colors in color palette.
		/// </summary>
		private PaletteColorNumber paletteColorNumber = PaletteColorNumber.Colors125;

		/// <summary>
		/// We are in full-screen mode (toolbars are separate as floating forms).
		/// </summary>
		private bool fullScreenMode = false;

		/// <summary>
		/// We are in so-called 'reduced' mode when we give user the maximum possible space
		/// for image.
		/// </summary>
		private bool reducedMode = false;

		/// <summary>
		/// True if title bar should be not visible (in most cases).
		/// </summary>
		private bool hideTitleBar = true;

		/// <summary>
		/// True if we do not close palette after selecting a color.
		/// </summary>
		private bool paletteControlDropDown = true;

		/// <summary>
		/// Active main menu item - it is menu we are right now. It is used when user selects
		/// another item in the common menu to know what we are in right now should be 'unpushed'.
		/// </summary>
		private Action activeMainMenuItem;

		/// <summary>
		/// Last clicked tool panel element (used by hint mode).
		/// </summary>
		private ToolPanelElement lastElement;

		/// <summary>
		/// Client width at the time control composition was last updated.
		/// </summary>
		private int lastWidth;

		/// <summary>
		/// Action that shows the palette.
		/// </summary>
		private ViewPaletteAction viewPaletteAction;

		/// <summary>
		/// Action that switches transparency of current color for selection.
		/// </summary>
		private TransparentSelectionAction transparentSelectionAction;

		/// <summary>
		/// Floating form holding tool bar in full-screen mode.
		/// </summary>
		private FloatingForm floatingForm;

		/// <summary>
		/// Enumeration for main menu.
		/// </summary>
		public ToolMenu MainMenu;	 

		/// <summary>
		/// Enumeration for undo.
		/// </summary>
		public ToolMenu Undo;

		/// <summary>
		/// Enumeration for contours.
		/// </summary>
		public ToolMenu Contours;
		
		/// <summary>
		/// Enumeration for brush type (pencil/brush/eraser).
		/// </summary>
		public ToolMenu BrushType;

		/// <summary>
		/// Enumeration for figures.
		/// </summary>
		public ToolMenu Figures;

		/// <summary>
		/// Enumeration for selection item containing actions.
		/// </summary>
		public ToolMenu Selection1;
		
		/// <summary>
		/// Enumeration for selection item containing tools.
		/// </summary>
		public ToolMenu Selection2;

		/// <summary>
		/// Enumeration for selection item containing advanced actions.
		/// </summary>
		public ToolMenu Selection3;

		/// <summary>
		/// Enumeration for file item in main menu.
		/// </summary>
		public ToolMenu File1;
		
		/// <summary>
		/// Enumeration for second file menu.
		/// </summary>
		public ToolMenu File2;
		
		/// <summary>
		/// Enumeration for first zoom menu.
		/// </summary>
		public ToolMenu Zoom1;

		/// <summary>
		/// Enumeration for second zoom menu.
		/// </summary>
		public ToolMenu Zoom2;

		/// <summary>
		/// Enumeration containing items for changing brush size.
		/// </summary>
		public ToolMenu BrushSize;

		/// <summary>
		/// Advanced color selection.
		/// </summary>
		public ToolMenu AdvancedColor;

		/// <summary>
		/// What number of colors we select right now.
		/// </summary>
		public PaletteColorNumber PaletteColorNumber
		{
			get
			{
				return paletteColorNumber;
			}
			set
			{
				paletteColorNumber = value;
			}
		}

		/// <summary>
		/// True if we are in reduced mode.
		/// </summary>
		[SerializeThisProperty]
		[EditThisProperty]
		[Label("Reduced mode")]
		public bool ReducedMode
		{
			get
			{
				return reducedMode;
			}
			set
			{
				reducedMode = value;
			}
		}

		/// <summary>
		/// True if we are in full-screen mode.
		/// </summary>
		[EditThisProperty]
		[Label("Full screen mode")]
		public bool FullScreenMode
		{
			get
			{
				return fullScreenMode;
			}
			set
			{
				fullScreenMode = value;
			}
		}

		/// <summary>
		/// True if title bar should be hidden.
		/// </summary>
		[SerializeThisProperty]
		[EditThisProperty]
		[Label("Hide title bar")]
		public bool HideTitleBar
		{
			get
			{
				return hideTitleBar;
			}
			set
			{
				hideTitleBar = value;
			}
		}

		/// <summary>
		/// True if we do not close palette after selecting a color.
		/// </summary>
		public bool PaletteControlDropDown
		{
			get
			{
				return paletteControlDropDown;
			}
			set
			{
				paletteControlDropDown = value;
			}
		}
		
		private bool hideHintLabel = false;

		/// <summary>
		/// True if title hint label should be hidden.
		/// </summary>
		[SerializeThisProperty]
		[Label("Hide hint bar")]
		[EditThisProperty]
		public bool HideHintLabel
		{
			get
			{
				return hideHintLabel;
			}
			set
			{
				hideHintLabel = value;
			}
		}

		/// <summary>
		/// Reference to Label for HintLabel object. After click we can show hint info in the form of
		/// button description, or something like that (when I'll have time).
		/// </summary>
		public System.Windows.Forms.Label HintLabel;

		private bool educationalMode = true;

		/// <summary>
		/// True if we do extended hint (with separate click to hint and do operation in
		/// selected areas.
		/// </summary>
		[SerializeThisProperty]
		[EditThisProperty]
		[Label("Hint mode")]
		public bool EducationalMode
		{
			get
			{
				return educationalMode;
			}
			set
			{
				educationalMode = value;
			}
		}

		/// <summary>
		/// Main control for viewing and zoomig bitmap. It is differed from usual
		/// controls by allowing to select tools and process mouse moves.
		/// </summary>
		public BitmapZoomer BitmapZoomer;


		/// <summary>
		/// Control for displaying palette with advanced selection options.
		/// </summary>
		public PaletteControl PaletteControl;

		/// <summary>
		/// Image list for elements of all menus.
		/// </summary>
		public System.Windows.Forms.ImageList ImageList;
		
		/// <summary>
		/// Control box for working with BitmapZoomer.
		/// </summary>
		public SolriLia.CommonLibrary.ScrollBox ScrollBox;

		/// <summary>
		/// Panel object, that contains other controls.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		
		/// <summary>
		/// Control for showing main tool bar at the bottom of the form.
		/// </summary>
		public SolriLia.CommonLibrary.ToolPanel MainToolBar;
		
		/// <summary>
		/// Control band for containing and showing common menus. It should be there,
		/// because Windows Mobile limitation in only one toolbar per ControlBox (Mobile
		/// 2003).
		/// </summary>
		public SolriLia.CommonLibrary.ToolBand ToolBand;
		
		/// <summary>
		/// Control for displaying top 10 colors in usage.
		/// </summary>
		private SmallPaletteControl smallPaletteControl1;
		
		/// <summary>
		/// Menu for displaying advanced color selection in HSV mode.
		/// </summary>
		public ToolPanel toolPanel4;
		
		/// <summary>
		/// Menus for displaying settings (so-called 'hidden' menus).
		/// </summary>
		public SolriLia.CommonLibrary.ToolPanel toolPanel2;
		public SolriLia.CommonLibrary.ToolPanel toolPanel1;

		/// <summary>
		/// Width of the pen, used for contours.
		/// </summary>
		public int PenWidth
		{
			get
			{
				return penWidth;
			}
			set
			{
				penWidth = value;
			}
		}

		/// <summary>
		/// Current active tool for working with image (palette and tool selection
		/// doesn't count).
		/// </summary>
		public PaintTool Mode
		{
			get
			{
				return mode;
			}
			set
			{
				SetMode(value);
			}
		}

		/// <summary>
		/// All menus of program, searchable by name.
		/// </summary>
		public Dictionary<string, ToolMenu> Menus
		{
			get
			{
				return menus;
			}
		}

		/// <summary>
		/// Action reponsible for the tool for filling areas.
		/// </summary>
		public Action SelectedPen
		{
			get
			{
				return selectedPen;
			}
			set
			{
				selectedPen = value;
			}
		}

		/// <summary>
		/// This is bitmap that represents modifications made since last undo. It is
		/// not part of undo.
		/// </summary>
		public Bitmap LastModifications
		{
			get
			{
				return lastModifications;
			}
		}

		/// <summary>
		/// This is selection tool.
		/// </summary>
		private SelectionTool selectionTool;

		/// <summary>
		/// This is selection tool.
		/// </summary>
		public SelectionTool SelectionTool
		{
			get
			{
				return selectionTool;
			}
		}
		
		/// <summary>
		/// This is a tool, that highlights one of menus in task bar.
		/// </summary>
		public Action ActiveMainMenuItem
		{
			get
			{
				return activeMainMenuItem;
			}
		}

		/// <summary>
		/// This is a object that displays color dialog.
		/// </summary>
		private ColorDialogAction colorDialogAction;

		/// <summary>
		/// This is ColorDialogAction object.
		/// </summary>
		public ColorDialogAction ColorDialogAction
		{
			get
			{
				return colorDialogAction;
			}
		}

		/// <summary>
		/// This is the tool, that are set after clicking one of main icons.
		/// </summary>
		public PaintTool DefaultMode
		{
			get
			{
				return defaultMode;
			}
		}
		
		/// <summary>
		/// This is a dock direction for tool panel.
		/// </summary>
		[Label("Dock toolbar to")]
		[SerializeThisProperty]
		[EditThisProperty]
		public ToolDockDirection ToolPanelDockDirection
		{
			get
			{
				return toolPanelDockDirection;
			}
			set
			{
				toolPanelDockDirection = value;
			}
		}

		/// <summary>
		/// This is a dock direction for palette.
		/// </summary>
		public ToolDockDirection PaletteDockDirection
		{
			get
			{
				return paletteDockDirection;
			}
			set
			{
				paletteDockDirection = value;
			}
		}

		/// <summary>
		/// Maximum depth of undo stack.
		/// </summary>
		[SerializeThisProperty]
		[EditThisProperty]
		[Label("Undo buffer size")]
		public int UndoStackDepth
		{
			get
			{
				return undoStackDepth;
			}
			set
			{
				undoStackDepth = value;
			}
		}

				/// <summary>
		/// Last selected color. This setter also informs palette component and small
		/// (top 10 colors) component (which it is allowed to do because this function
		/// is the only way to set color).
		/// </summary>
		public Color PaletteSelectedColor
		{
			get
			{
				return selectedColor;
			}
			set
			{
				// The method returns early only when both the stored colour and the palette
				// already match, so a palette that is out of step is still updated.
				if (this.selectedColor == value && PaletteControl.SelectedColor == value) return;
				selectedColor = value;
				// During start-up the colour is not written to the registry, so the initial black
				// does not overwrite the saved colour.
				if (!Initing)
				{
					Registry.SetValue(RegKey, "SelectedColor", PaletteSelectedColor.ToArgb());
				}
				mode.ClearStatus();
				smallPaletteControl1.ColorChanged (PaletteSelectedColor);
                PaletteControl.SelectedColor = value;
			}
		}
		
		
		/// <summary>
		/// True if we shoud use HSV instead of palette.
		/// </summary>
		[EditThisProperty]
		[Label("HSV instead of palette\r\n(experimental)")]
		[SerializeThisProperty]
		public bool PaletteAsHSV
		{
			get
			{
				return paletteAsHSV;
			}
			set
			{
				paletteAsHSV = value;
			}
		}
		bool paletteAsHSV = false;

		/// <summary>
		/// How many density, that we paint in one move with air brush.
		/// </summary>
		[Label("Air brush density\r\n(0-100)")]
		[EditThisProperty]
		[SerializeThisProperty]
		public int AirBrushDensity
		{
			get
			{
				return airBrushDensity;
			}
			set
			{
				airBrushDensity = value;
			}
		}
		private int airBrushDensity = 20;


		/// <summary>
		/// How transparent semitransparent brush should be.
		/// </summary>
		[EditThisProperty]
		[Label("Semitransparent\r\nbrush\r\ntransparency\r\n(0-100)")]
		[SerializeThisProperty]
		public int SemitransparentBrushTransparency
		{
			get
			{
				return semitransparentBrushTransparency;
			}
			set
			{
				semitransparentBrushTransparency = value;
			}
		}
		private int semitransparentBrushTransparency = 60;

        private int tolerance = 0;

        /// <summary>
        /// Tolerance for floodfill tool.
        /// </summary>
        [EditThisProperty]
        [Label("Floodfill\r\ntolerance\r\n(0-128)")]
        [SerializeThisProperty]
        public int Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }

		/// <summary>
		/// If true we should reorder (start in the beginning) membu when selection was
		/// done.
		/// </summary>
		[Label("Reorder tabs on clicks")]
		[EditThisProperty]
		[SerializeThisProperty]
		public bool ReorderTabsAfterSelection
		{
			get
			{
				return reorderTabsAfterSelection;
			}
			set
			{
				reorderTabsAfterSelection = value;
			}
		}
		private bool reorderTabsAfterSelection = true;
		
		
		/// <summary>
		/// If true we should use standart file dialog.
		/// </summary>
		[EditThisProperty]
		[SerializeThisProperty]
		[Label("Use standart Windows file dialog")]
		public bool UseStandartFileDialog
		{
			get
			{
				return useStandartFileDialog;
			}
			set
			{
				useStandartFileDialog = value;
			}
		}
		private bool useStandartFileDialog = false;

		/// <summary>
		/// True if previous tool should be selected again after color selection tool was used.
		/// </summary>
		[Label("Select previous tool after\r\nusing color selection tool")]
		[EditThisProperty]
		[SerializeThisProperty]
		public bool ReturnToPreviousModeAfterColorSelectionTool
		{
			get
			{
				return returnToPreviousModeAfterColorSelectionTool;
			}
			set
			{
				returnToPreviousModeAfterColorSelectionTool = value;
			}
		}
		bool returnToPreviousModeAfterColorSelectionTool = true;

		/// <summary>
		/// True if we should make current color transparent after area selection.
		/// </summary>
		[Label("When selecting area make\r\npixels with current color transparent")]
		[EditThisProperty]
		[SerializeThisProperty]
		public bool CurrentColorIsTransparentColorForSelection
		{
			get
			{
				return currentColorIsTransparentColorForSelection;
			}
			set
			{
				currentColorIsTransparentColorForSelection = value;
			}
		}
		bool currentColorIsTransparentColorForSelection = true;

		/// <summary>
		/// If true we show Redo button.
		/// </summary>
		[SerializeThisProperty]
		[Label("Show redo button")]
		[EditThisProperty]
		public bool ShowRedo
		{
			get
			{
				return showRedo;
			}
			set
			{
				showRedo = value;
			}
		}
		bool showRedo = true;

		private bool Initing = true;
		#endregion
		
		#region Form constructor. Also contains menus description
		/// <summary>
		/// This is form constructor.
		/// </summary>
		public PocketPictureForm()
		{
			InitializeComponent();
			// As on the handheld, the form fills the screen: the tool layout is computed from the
			// screen's size.
			this.Bounds = Screen.PrimaryScreen.WorkingArea;
			this.ImageList.Images.Add (Properties.Resources.FloatMenuAction16);
			
			HintLabel.Text = "";
			
			// Set the key up.
			Registry.SetValue(RegKey, "Started", "Yes");
			// Read pen with.
			this.penWidth = Convert.ToInt32(Registry.GetValue (RegKey, "PenWidth", 1));

			this.BitmapZoomer.ZoomFactor = BitmapZoomer.ZoomFactorUnit;
			
			MainMenu = new ToolMenu ("MainToolBar", this.MainToolBar);
			Contours = new ToolMenu ("Contours", this.toolPanel1);
			BrushType = new ToolMenu ("BrushType", this.toolPanel1);
			Selection1 = new ToolMenu ("Selection1", this.toolPanel1);
			Selection2 = new ToolMenu ("Selection2", this.toolPanel2);
			File1 = new ToolMenu ("File1", this.toolPanel1);
			File2 = new ToolMenu ("File2", this.toolPanel2);
			Zoom1 = new ToolMenu ("Zoom1", this.toolPanel1);
			Zoom2 = new ToolMenu ("Zoom2", this.toolPanel2);
			BrushSize = new ToolMenu ("BrushSize", this.toolPanel2);
			AdvancedColor = new ToolMenu ("AdvancedColor", this.toolPanel4);
			Undo = new ToolMenu ("Undo", this.toolPanel1);
			
			// Create ToolMenu[] array of all menus.
			ToolMenu[] menusArray = new ToolMenu[] { MainMenu, Contours, BrushType, Selection1, Selection2, File1, File2, 
				Zoom1, Zoom2, BrushSize, AdvancedColor, Undo};
			foreach (ToolMenu menu in menusArray)
			{
				menus.Add (menu.Name, menu);
			}
			
			// Create all tools.
			#region create_tools
			SubMenuAction fileMenu = new SubMenuAction ("Menu", "Menu", new ToolMenu[] {File1, File2},
				"File menu", null);
			
			FillTool fillTool = new FillTool ();
			transparentSelectionAction = new TransparentSelectionAction();
			ColorSelectionTool colorSelectionTool = new ColorSelectionTool ();
			viewPaletteAction = new ViewPaletteAction ();
			selectionTool = new SelectionTool ();
			colorDialogAction = new ColorDialogAction ();
			BrushTool brushTool = new BrushTool ();
			LineTool lineTool = new LineTool ();
			ZoomInTool zoomInTool = new ZoomInTool ();

			this.smallPaletteControl1.SetColorNumber (10);
				
			Action[] mainMenu = new Action[]{
				fileMenu,
				new ToolCollection ("Brushes", "PencilTool", true, new ToolMenu[]{BrushType, BrushSize}, "Brush menu", brushTool),
				new ToolCollection ("Figures", "FilledEllipseTool", true, new ToolMenu[]{Contours, BrushSize}, "Figures menu (flood fill also here)", lineTool),
				selectionTool,
				new ZoomMenu (new ToolMenu[]{Zoom1, Zoom2}, zoomInTool),
				new UndoAction (new ToolMenu[]{Undo}),
				new RedoAction (),
				new AboutAction (),
				new NewAction (),
				new OpenAction (),
				new SaveAction (),
				new SaveAsAction (),
				new ChangeSizeAction (),
				new OptionsAction (),
				new CloseAction (),
				viewPaletteAction,
				zoomInTool,
				new ZoomOutAction (),
				new ZoomToFitAction(),
				new SetZoomAction (100),
				new SetZoomAction (200),
				new SetZoomAction (500),
				new SetZoomAction (700),
				new SetZoomAction (1000),
				new SetZoomAction (1500),
				new SetZoomAction (2500),
				new SetZoomAction (50),
				new SetZoomAction (25),
				brushTool,
				new PencilTool (),
				new AirBrushTool (),
				new BlurBrushTool (),
				new RealAirBrushTool (),
				new SemiTransparentBrushTool (),
				new PenWidthAction (1),
				new PenWidthAction (3),
				new PenWidthAction (5),
				new PenWidthAction (9),
				new PenWidthAction (15),
				new PenWidthAction (25),
				new CopySelectionAction (),
				new ResizeSelectionAction (),
				new CropSelectionAction (),
				new CopyToClipboardAction (),
				new CutToClipboardAction (),
				new PasteFromClipboardAction (),
				new RotateLeftAction (),
				new RotateRightAction (),
				new FlipHorizontalAction (),
				new FlipVerticalAction (),
				transparentSelectionAction,
				new SelectAllAction (),
				lineTool,
				new EllipseTool (),
				new FilledEllipseTool (),
				new RectangleTool (),
				new FilledRectangleTool (),
				fillTool,
				colorSelectionTool,
				colorDialogAction
			};
			#endregion
			#region Initialization of paint application appearance
			// Note the precedence here: 68 is divided by the number of rows, and then 1 is added.
			// With the designer values (height 424, span 4, cell 24), the rows are (424 - 2) / 24
			// = 17, so 68 / 17 + 1 = 5 columns. The result is never below 2.
			this.PaletteControl.ColorsInRow =
				System.Math.Max (2, 68 /
				((this.PaletteControl.Height - this.PaletteControl.SpanSize / 2) / this.PaletteControl.RectangleSize) + 1);
			// The width is the cells plus one span. With 5 columns of 24 and a span of 4, that is
			// 124 px.
			this.PaletteControl.Width =
				this.PaletteControl.ColorsInRow * this.PaletteControl.RectangleSize +
				this.PaletteControl.SpanSize;
			
			string modeStr = (string)Registry.GetValue (RegKey, "Mode", "BrushTool");
			string activeMainMenuStr = (string)Registry.GetValue (RegKey, "ActiveMainMenuItem", "Contour tools");
			
			foreach (Action action in mainMenu)
			{
				action.CreateUI (this);
				if (action is BrushTool)
				{
					defaultMode = (PaintTool)action;
					// The brush tool is the fallback when the saved mode name matches no paint
					// tool.
					if (mode == null) mode = (PaintTool)action;
				}
				if (action.Name == modeStr && action is PaintTool)
				{
					mode = (PaintTool)action;
				}
				if (action.Name == activeMainMenuStr)
				{
					activeMainMenuItem = action;
				}
			}
			// Undo is never restored as the active menu item; the file menu is used instead.
			if (activeMainMenuItem == null || activeMainMenuItem is UndoAction)
			{
				activeMainMenuItem = fileMenu;
			}
			
			// Hide down arrow on the element (but dropdown is the same).
			viewPaletteAction.Element.DrawDropDownArrowIfHasChildren = false;
			this.MainToolBar.AssignSelfToElements();
			AdvancedColor.FillMenu();

			PaletteSelectedColor = Color.Black;
			PaletteControl.Invalidate();

			// Read tool panel settings.
			byte[] data = (byte[])Registry.GetValue (RegKey, "OtherOptions", new byte[0]);
			// An empty value keeps the default settings, and a value in an unreadable format is
			// ignored the same way.
			if (data.Length != 0)
			{
				Serialization serialization = new Serialization ();
				serialization.SerializeOnlyMarkedAsSerializable = true;
				MemoryStream ms = new MemoryStream (data);
				try
				{
					serialization.LoadObjProperties (this, new BinaryReader (ms));
				}
				catch (SerializeFormatException )
				{
					// No data. It is OK, we simply do not serialize.
				}
				ms.Close();
			}
			int wasShown = (int)Registry.GetValue (RegKey, "educationModeWasSuggested", 0);
			// The hint-mode question is asked only once; the flag is stored regardless of the
			// answer.
			if (wasShown == 0)
			{
				if (MessageBox.Show ("Seems like you run PocketPicture 2 for the first time. To learn its user interface I recommend to turn on hint 'double click' mode - first click shows hint and second does action. Do you want to turn hint mode on?", "Turn hint mode on?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					educationalMode = true;
				}
				else
				{
					educationalMode = false;
				}
				Registry.SetValue (RegKey, "educationModeWasSuggested", 1);
			}
			fullScreenMode = false;

			#region attach tool bar
			// Tell the control band that we should bind to it.
			this.ToolBand.Attach ();
			#endregion
			
			UpdateControlCompositionFromProperties();
			
			Trace.Assert (this.mode != null, "Mode is null. Did we forgot brush tool?");
			Trace.Assert (this.defaultMode != null, "Mode is null. Did we forgot brush tool?");
			// The fill and colour-picker tools are not restored at start-up; the default tool is
			// used instead.
			if (mode is FillTool || mode is ColorSelectionTool) mode = defaultMode;
			
			// The main menu item is activated before the tool, so the tool's menus are shown first
			// and the tool's pushed state then applies on top.
			activeMainMenuItem.DoAction ();
			mode.DoAction ();
			// The first picture is 5 px smaller than the zoomer in each direction.
			this.NewBitmap (this.BitmapZoomer.Width - 5, this.BitmapZoomer.Height - 5);

			#endregion
			// From this point, Resize events and colour changes take effect and colour changes
			// write to the registry.
			Initing = false;
		}
		#endregion
		
		#region Code, that rebuilds user interface according to current graphical parameters
		/// <summary>
		/// Function, that updates control composition according to parameters.
		/// </summary>
		public void UpdateControlCompositionFromProperties()
		{
			transparentSelectionAction.Element.IsPushed = this.currentColorIsTransparentColorForSelection;
			// At this moment we check whether it is PDA or *rotated* PDA with small screen, or
			// Windows Desktop or PDA (so PDA is width what we should check).
			LongOrShortSide dir = LongOrShortSide.LongSide;
			int width;
			int dpi;
			// The title bar is only taken into account when the tool band is docked to a side and
			// the title bar is shown.
			bool substractTaskBar;
			using (Graphics gr = CreateGraphics())
			{
				if (this.toolPanelDockDirection == ToolDockDirection.Bottom ||
					this.toolPanelDockDirection == ToolDockDirection.Top)
				{
					width = Screen.PrimaryScreen.Bounds.Width;
					dpi = (int)gr.DpiX;
					substractTaskBar = false;
				}
				else
				{
					width = Screen.PrimaryScreen.Bounds.Height;
					dpi = (int)gr.DpiY;
					substractTaskBar = !hideTitleBar;
				}
			}
			
			int heightToReduce = 0;
			// The docking side is treated as long when it is at least 20/6 of an inch (about 3.3
			// in). For example, 640 px at 192 dpi gives 640 * 6 / 192 = 20, which counts as long,
			// and heightToReduce = 640 - 20 * 192 / 6 = 0. At 800 px and the same dpi,
			// heightToReduce is 160.
			if (width * 6 / dpi >= 20)
			{
				dir = LongOrShortSide.LongSide;
				// heightToReduce is the number of pixels beyond the 20/6-inch minimum. The small
				// palette formulas below turn it into extra colour cells.
				heightToReduce = width - 20 * dpi / 6;
			}
			else
			{
				dir = LongOrShortSide.ShortSide;
			}
			// On a short side with a visible title bar, reduced mode is switched off and the user
			// is told why.
			if (dir == LongOrShortSide.ShortSide)
			{
				if (substractTaskBar && this.reducedMode)
				{
					MessageBox.Show ("There is no space on screen for reduced mode because of title bar. Switching to full mode");
					this.reducedMode = false;
				}
			}
			
			// Initing is raised while WindowState changes. That change can fire Resize, and the
			// Resize handler skips its work while Initing is set, so it does not re-enter this
			// method.
			Initing = true;
			if (hideTitleBar)
			{
				WindowState = FormWindowState.Maximized;
			}
			else
			{
				this.WindowState = FormWindowState.Normal;
			}
			
			Initing = false;
			
			// Resize rebuilds the layout only when the client width differs from this value, so it
			// must be recorded after the window state has been set.
			lastWidth = this.ClientSize.Width;
			this.HintLabel.Visible = !hideHintLabel;
			
			int formX = 100;
			int formY = 100;
			// The floating tool bar is rebuilt on every call. Its last position is kept so it does
			// not jump; the first time it appears at 100, 100.
			if (floatingForm != null)
			{
				formX = floatingForm.Location.X;
				formY = floatingForm.Location.Y;
				
				((ToolPanel)floatingForm.MainControl).CloseDropDown ();
				((ToolPanel)floatingForm.MainControl).Detach ();
				floatingForm.Close ();
				floatingForm.Dispose ();
				floatingForm = null;
			}
			
			#region Setup palette
			// In drop-down mode the palette is taken out of the panel and shown from the palette
			// button instead. In HSV mode that button gets no drop-down.
			if (paletteControlDropDown)
			{
				if (panel1.Controls.Contains(PaletteControl))
				{
					panel1.Controls.Remove(PaletteControl);
				}
				
				if (!paletteAsHSV)
				{
					this.viewPaletteAction.Element.DropDownControl = PaletteControl;
				}
				else
				{
					viewPaletteAction.Element.DropDownControl = null;
				}
				
				this.PaletteControl.SetPalette (paletteColorNumber);
			}
			else
			{
				if (!panel1.Controls.Contains(PaletteControl))
				{
					panel1.Controls.Add(PaletteControl);
					PaletteControl.Visible = true;
					viewPaletteAction.Element.DropDownControl = null;
				}
				// The dock direction value is cast straight to DockStyle, so the ToolDockDirection
				// values must match DockStyle values.
				PaletteControl.Dock = (DockStyle)this.paletteDockDirection;
				PaletteControl.SetPalette (paletteColorNumber);
				PaletteControl.Refresh();
			}
			#endregion
			
			if (this.fullScreenMode)
			{
				if (this.ToolBand.Visible)
				{
					this.ToolBand.Visible = false;
				}
				
				// In full-screen mode, all main tool bar elements except the palette button are
				// grouped under one element. The palette button stays directly reachable next to
				// it.
				ToolPanel ToolBar = new ToolPanel();
				
				ToolBar.ShowText = ShowTextEnum.ShowTextIfNoImage;
				ToolBar.SpanSize = this.MainToolBar.SpanSize;
				ToolBar.ImageSize = this.MainToolBar.ImageSize;
				ToolBar.ImageList = this.ImageList;
				ToolBar.SelectionColor = SystemColors.Window;
				ToolBar.SelectionTextColor = SystemColors.ControlText;
				ToolBar.ClickElement += new SolriLia.CommonLibrary.ClickElement (this.MainToolBar_ClickElement);

				ToolPanelElement element = new ToolPanelElement();
				element.ImageIndex = 0;
				element.ChildElements.AddRange (this.MainToolBar.ChildElements);
				element.ChildElements.Remove (this.viewPaletteAction.Element);

				ToolBar.ChildElements.Add (element);
				ToolBar.ChildElements.Add (this.viewPaletteAction.Element);
				
				ToolBar.AssignSelfToElements();
				
				ToolBar.LayoutMethod = Orientation.Vertical;
				Size size = element.ComputeSize ();
				// The floating panel is one element wide plus two spans, and three elements high
				// plus four spans.
				ToolBar.Size = new Size (size.Width + ToolBar.SpanSize * 2,
					size.Height * 3 + ToolBar.SpanSize * 4);
				ToolBar.ElementLayout ();
				
				this.floatingForm = new FloatingForm (ToolBar, this);
				floatingForm.Location = new Point(formX, formY);
				floatingForm.Show ();
			}
			else
			{
				#region Filling all elements.
				this.ToolBand.Dock = (DockStyle)this.toolPanelDockDirection;
				ToolBand.Visible = true;

				// Setup areas of common panels.
				if (this.toolPanelDockDirection == ToolDockDirection.Bottom || this.toolPanelDockDirection == ToolDockDirection.Top)
				{
					MainToolBar.ShowAsTabs = ShowAsTabs.Left;
				}
				else
				{
					MainToolBar.ShowAsTabs = ShowAsTabs.Top;
				}
				if (reducedMode)
				{
					// FixedArea is a count of square cells multiplied by the cell area. With
					// ImageSize 32 and SpanSize 12, that is 44 * 44 * 6 = 11616.
					this.MainToolBar.FixedArea = (this.MainToolBar.ImageSize + this.MainToolBar.SpanSize) *
						(this.MainToolBar.ImageSize + this.MainToolBar.SpanSize) * 6;
					this.toolPanel1.FixedArea = (this.toolPanel1.ImageSize + this.toolPanel1.SpanSize) *
						(this.toolPanel1.ImageSize + this.toolPanel1.SpanSize) * 6;

					if (dir == LongOrShortSide.LongSide)
					{
						this.toolPanel2.FixedArea = (this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) *
							(this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) * 6;
						this.toolPanel4.FixedArea = (this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) *
							(this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) * 2;
						if (substractTaskBar)
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(17 + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
							// The colour count grows with the spare length. For example, with a
							// cell of 20 + 6 = 26 and heightToReduce 160, 160 * 3 / 26 = 18, so 15
							// + 18 = 33 colours. FixedArea reserves two more cells than that (17 +
							// 18).
							smallPaletteControl1.SetColorNumber (15 + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
						}
						else
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(21 + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
							smallPaletteControl1.SetColorNumber (18 + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
						}
					}
					else
					{
						this.toolPanel2.FixedArea = (this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) *
							(this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) * 4;
						this.toolPanel4.FixedArea = (this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) *
							(this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) * 2;
						this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
							(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) * 7;
						smallPaletteControl1.SetColorNumber(6);
					}
				}
				else
				{
					this.MainToolBar.FixedArea = (this.MainToolBar.ImageSize + this.MainToolBar.SpanSize) *
						(this.MainToolBar.ImageSize + this.MainToolBar.SpanSize) * 6;
					this.toolPanel1.FixedArea = (this.toolPanel1.ImageSize + this.toolPanel1.SpanSize) *
						(this.toolPanel1.ImageSize + this.toolPanel1.SpanSize) * 6;
					this.toolPanel2.FixedArea = (this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) *
						(this.toolPanel2.ImageSize + this.toolPanel2.SpanSize) * 6;
					if (dir == LongOrShortSide.LongSide)
					{
						this.toolPanel4.FixedArea = (this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) *
							(this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) * 4;
						if (substractTaskBar)
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(11.1f + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
							// The 94 / 100 factor scales the extra cells down to 94 %. With
							// heightToReduce 160 and a cell of 26: 160 * 3 * 94 / 26 / 100 = 17,
							// so 9 + 17 = 26 colours. When heightToReduce is 0, only the base 9
							// remain.
							smallPaletteControl1.SetColorNumber (9 + heightToReduce * 3 * 94 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize) / 100);
						}
						else
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(18 + heightToReduce * 3 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize));
							smallPaletteControl1.SetColorNumber (15 + heightToReduce * 3 * 94 /
								(smallPaletteControl1.ImageSize + smallPaletteControl1.SpanSize) / 100);
						}
					}
					else
					{
						this.toolPanel4.FixedArea = (this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) *
							(this.toolPanel4.ImageSize + this.toolPanel4.SpanSize) * 3;
						if (substractTaskBar)
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) * 20;
							smallPaletteControl1.SetColorNumber(20);
						}
						else
						{
							this.smallPaletteControl1.FixedArea = (this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) *
								(this.smallPaletteControl1.ImageSize + this.smallPaletteControl1.SpanSize) * 30;
							smallPaletteControl1.SetColorNumber(30);
						}
					}
				}
				// These element indices refer to fixed positions in their menus. They are hidden
				// only in reduced mode on the short side (AdvancedColor element 2 in any reduced
				// mode), so reordering those menus changes what gets hidden.
				BrushSize.Elements[1].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				BrushSize.Elements[3].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				this.AdvancedColor.Elements[2].Visible = !this.reducedMode;
				this.Zoom2.Elements[4].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				this.Zoom2.Elements[5].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				this.Selection2.Elements[1].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				this.Selection2.Elements[5].Visible = !this.reducedMode || dir == LongOrShortSide.LongSide;
				AdvancedColor.FillMenu();
				
				// BrushSize is refilled only when it is the menu currently shown in toolPanel2, so
				// another open menu is not replaced.
				if (this.toolPanel2.ChildElements.Count > 0 && this.BrushSize.Elements[0] == this.toolPanel2.ChildElements[0])
				{
					this.BrushSize.FillMenu();
				}
				ToolBand.LayoutPanels();
				if (activeMainMenuItem != null && reorderTabsAfterSelection)
				{
					MainToolBar.ShiftElementToLastLine (activeMainMenuItem.Element);
				}
				smallPaletteControl1.ColorChanged (this.PaletteSelectedColor);
				#endregion
			}
			
			// A docked palette keeps the palette button pushed; in drop-down mode it stays
			// unpushed.
			if (paletteControlDropDown)
			{
				viewPaletteAction.SetPushed(false);
			}
			else
			{
				viewPaletteAction.SetPushed(true);
			}
			this.PaletteControl.SetPalette (paletteColorNumber);
			if (panel1.Controls.Contains(PaletteControl))
			{
				PaletteControl.Refresh();
			}
		}
		#endregion
	
		#region Resize event handling (just draw again when form is resized)
		private void PocketPictureForm_Resize(object sender, System.EventArgs e)
		{
			if (!Initing)
			{
				// Skip event if we are inside initialization
				if (lastWidth != this.ClientSize.Width)
				{
					UpdateControlCompositionFromProperties();
				}
			}
		}
		#endregion

		#region Show some menus and hide others
		/// <summary>
		/// Show menus and hide all others. We suppose that first menu is internal
		/// and two other are visible in toolbar.
		/// </summary>
		/// <param name="menus">Menus array.</param>
		public void ShowMenus(ToolMenu[] menus)
		{
			// Both secondary panels are emptied before the given menus refill them.
			toolPanel1.ChildElements.Clear();
			toolPanel2.ChildElements.Clear();
			foreach (ToolMenu menu in menus)
			{
				menu.FillMenu();
			}
			
			ToolBand.LayoutPanels();
		}
		#endregion

		private unsafe void newTestBitmap()
		{
			Bitmap bmp = new Bitmap(470, 330, PixelFormat.Format32bppRgb);
			Graphics gr = Graphics.FromImage(bmp);
			gr.FillRectangle(new SolidBrush(Color.Black), 0, 0, bmp.Width, bmp.Height);
			gr.Dispose();
			Rectangle r = new Rectangle(0, 0, bmp.Width, bmp.Height);

			MessageBox.Show("Begin");
			int a = Environment.TickCount;
			PixelFormat pf = PixelFormat.Format32bppRgb;
			for (int q = 0; q < 150; q++)
			{
				BitmapData arr = bmp.LockBits(r, ImageLockMode.ReadWrite, pf);
				byte *p = (byte *)arr.Scan0;
				*p = (byte)(q % 256);
				bmp.UnlockBits (arr);
			}
			int b = Environment.TickCount;
			MessageBox.Show ("End " + (b - a));
			
			SetNew (bmp);
			fileName = "";
			this.hasUnsavedModifications = false;
		}

		protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
		{
			// Screens taller than 480 px always get 32 px icons; smaller ones scale the designer
			// size by the DPI factor.
			if (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height > 480)
			{
				// Rude algorithm, but simple.
				this.ImageList.ImageSize = new Size (32, 32);
			}
			else
			{
				ImageList.ImageSize = new Size ((int)(this.ImageList.ImageSize.Width * factor.Width),
					(int)(this.ImageList.ImageSize.Height * factor.Height));
			}
			// The zoom at which the grid appears is scaled by the same factor as the icons.
			this.BitmapZoomer.ShowGridOnZoomGreaterThan =
				(int)(this.BitmapZoomer.ShowGridOnZoomGreaterThan * factor.Width);
			base.ScaleControl (factor, specified);
		}
		
		#region Picture Save / Ask to Save operations 
		/// <summary>
		/// Ask user to save unsaved modifications.
		/// <returns>True if we may go on.</returns>
		/// </summary>
		public bool CheckSaved ()
		{
			if (this.hasUnsavedModifications)
			{
				DialogResult result = MessageBox.Show ("Your image has unsaved modifications. Do " +
					"you want to save it now?", "Save confirmation", MessageBoxButtons.YesNoCancel,
					MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes)
				{
					// Answering Yes continues only if saving succeeded; Cancel returns false.
					return Save();
				}
				else if (result == DialogResult.No)
				{
					return true;
				}
				else return false;
			}
			return true;
		}
		
		/// <summary>
		/// Set new bitmap as current in the drawing.
		/// </summary>
		private void SetNew(Bitmap bmp)
		{
			// SetNew disposes the displayed bitmap, the baseline and all undo and redo bitmaps.
			// Callers must not use them afterwards.
			this.Mode.ClearStatus();
			// Clear all data.
			if (this.BitmapZoomer.Bitmap != null)
			{
				this.BitmapZoomer.Bitmap.Dispose();
			}
			this.BitmapZoomer.Bitmap = bmp;
			if (lastModifications != null)
			{
				lastModifications.Dispose();
			}
			foreach (Bitmap undoBufferBitmap in undoStack)
			{
				undoBufferBitmap.Dispose();
			}
			undoStack.Clear();
			foreach (Bitmap redoBufferBitmap in redoStack)
			{
				redoBufferBitmap.Dispose();
			}
			redoStack.Clear();
			// Passing null only releases memory and leaves lastModifications pointing at a
			// disposed bitmap until a real bitmap is set.
			if (bmp != null)
			{
				lastModifications = BitmapCloner.CloneBitmap (bmp);
			}
		}
		#endregion

		#region Picture mouse events handling
		/// <summary>
		/// Picture mouse down event, main handler for all populated pictures.
		/// </summary>
		private void BitmapZoomer_BitmapMouseDown(int x, int y)
		{
			mode.MouseDown (x, y);
		}

		/// <summary>
		/// Picture mouse move event, main handler for all popular pictures.
		/// </summary>
		private void BitmapZoomer_BitmapMouseMove(int x, int y)
		{
			mode.MouseMove (x, y);
		}
		#endregion
		
		#region Undo/redo functions
		/// <summary>
		/// Push current bitmap to undo. If undo stack is full (there are 
		/// UndoStackDepth items already), first image is popped from stack.
		/// </summary>
		public void PushToUndo ()
		{
			// Any new change makes the redo history invalid, so its bitmaps are disposed.
			foreach (Bitmap redoBufferBitmap in redoStack)
			{
				redoBufferBitmap.Dispose();
			}
			redoStack.Clear();
			
			// lastModifications is a copy of the picture as it was before this change. It becomes
			// the newest undo entry, and a fresh copy of the changed picture takes its place.
			if (lastModifications != null)
			{
				// When the stack already holds UndoStackDepth bitmaps or more (the depth may have
				// been lowered), the oldest ones are disposed to make room.
				while (undoStack.Count >= this.UndoStackDepth && undoStack.Count > 0)
				{
					undoStack[0].Dispose();
					undoStack.RemoveAt (0);
				}
				// A depth of 0 keeps no history, so the copy is dropped instead of stored.
				if (this.UndoStackDepth > 0)
				{
					undoStack.Add (lastModifications);
				}
				else
				{
					lastModifications.Dispose ();
					lastModifications = null;
				}
			}
			try
			{
				lastModifications = BitmapCloner.CloneBitmap (this.BitmapZoomer.Bitmap);
			}
			catch (OutOfMemoryException)
			{
				MessageBox.Show (
					"Memory is too low. Have to clear undo buffer - no undo will be possible. If problem persist, try " +
					"to lower undo buffer size in the program settings.");
				if (lastModifications != null)
				{
					lastModifications.Dispose();
				}
				foreach (Bitmap bmp in undoStack)
				{
					bmp.Dispose();
				}
				undoStack.Clear();
				if (BitmapZoomer.Bitmap != null)
				{
					lastModifications = BitmapCloner.CloneBitmap (BitmapZoomer.Bitmap);
				}
			}
			// Every push marks the picture as modified, including the push made after a size
			// change.
			this.hasUnsavedModifications = true;
		}
		#endregion

		#region Splash operation
		/// <summary>
		/// Start new picture.
		/// </summary>
		public void NewBitmap(int w, int h)
		{
			// The old picture and its undo history are released before the new bitmap is
			// allocated.
			SetNew(null);
			// Create new bitmap.
			Bitmap bmp = new Bitmap (w, h, PixelFormat.Format32bppRgb);
			Graphics gr = Graphics.FromImage(bmp);
			gr.FillRectangle (new SolidBrush(Color.White), 0, 0, bmp.Width, bmp.Height);
			gr.Dispose();
			SetNew(bmp);
			fileName = "";
			this.hasUnsavedModifications = false;
		}
		#endregion

		#region File Open operation
		/// <summary>
		/// Load image from file.
		/// </summary>
		public void OpenFile (string name)
		{
			// The file is read first, so a file that is no picture leaves the current picture
			// and its name as they were.
			Bitmap bmp = new Bitmap (name);
			fileName = name;
			this.hasUnsavedModifications = false;
			SetNew(null);
			// The loaded image is copied into a 32 bpp RGB bitmap, the same format NewBitmap
			// creates, and the file bitmap is disposed straight away.
			Bitmap copyBitmap = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format32bppRgb);
			Graphics g = Graphics.FromImage(copyBitmap);
			g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height),
				new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
			g.Dispose();
			bmp.Dispose();
			SetNew(copyBitmap);
		}
		#endregion
		
		#region File Save / Save As operations
		/// <summary>
		/// Save picture as different file, choose the name.
		/// </summary>
		public bool SaveAs ()
		{
			String filter = "Bitmap file (*.bmp)|*.bmp|GIF file (*.gif)|*.gif|JPEG file (*.jpg)|*.jpg|PNG file (*.png)|*.png";
			// FilterIndex is 1-based, in the order of the filter string. 0 is used when there is
			// no name, and any name that is not gif, jpg or bmp, including an empty one, selects
			// PNG (4).
			int filterIndex = 0;
			if (fileName != null)
			{
				string lowerName = fileName.ToLower();
				if (lowerName.EndsWith ("gif")) filterIndex = 2;
				else if (lowerName.EndsWith ("jpg")) filterIndex = 3;
				else if (lowerName.EndsWith ("bmp")) filterIndex = 1;
				else filterIndex = 4;
			}
			if (useStandartFileDialog)
			{
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.InitialDirectory = "My Pictures";
				sfd.Filter = filter;
				sfd.FilterIndex = filterIndex;
				sfd.FileName = this.fileName;
			
				if (sfd.ShowDialog() == DialogResult.OK)
				{
					fileName = sfd.FileName;
					return Save();
				}
				else return false;
			}
			else
			{
				CompleteFileDialog cfd = new CompleteFileDialog();
				cfd.PreviewControl = new FileDialogPicturePreview();
				cfd.SaveAsDialog = true;
				cfd.OverwritePrompt = true;
				cfd.Filter = filter;
				cfd.FilterIndex = filterIndex;
				if (!string.IsNullOrEmpty(this.fileName)) cfd.FileName = this.fileName;
			
				if (cfd.ShowDialog() == DialogResult.OK)
				{
					fileName = cfd.FileName;
					return Save();
				}
				else return false;
			}
		}

		/// <summary>
		/// Save picture.
		/// <returns>True if operation was successful.</returns>
		/// </summary>
		public bool Save ()
		{
			// With no name, this goes to SaveAs, which calls Save again once a name has been
			// chosen. A cancelled dialog returns false.
			if (fileName == null || fileName == "")
			{
				return SaveAs();
			}
			string lowerName = fileName.ToLower();
			ImageFormat imageFormat;
			// Only the end of the name is checked, without the dot. Every name that is not gif,
			// jpg or bmp is saved as PNG.
			if (lowerName.EndsWith ("gif")) imageFormat = ImageFormat.Gif;
			else if (lowerName.EndsWith ("jpg")) imageFormat = ImageFormat.Jpeg;
			else if (lowerName.EndsWith ("bmp")) imageFormat = ImageFormat.Bmp;
			else imageFormat = ImageFormat.Png;
			try
			{
				BitmapZoomer.Bitmap.Save(fileName, imageFormat);
			}
			catch (NotSupportedException)
			{
				MessageBox.Show("Unfortunately, this format is not supported on your version of Windows Mobile. Try *.bmp - it should work.");
				return false;
			}
			this.hasUnsavedModifications = false;
			return true;
		}
		#endregion

		#region SetActiveMainMenuItem
		/// <summary>
		/// Set active main menu element. This operation is a bit complex, as we
		/// should unpush previous action and push this one.
		/// </summary>
		/// <param name="action">Action to select as new menu item.</param>
		public void SetActiveMainMenuItem (Action action)
		{
			if (activeMainMenuItem != null)
			{
				// The previous menu item stays pushed only when it is also the current paint tool.
				activeMainMenuItem.SetPushed(mode == activeMainMenuItem);
			}
			action.SetPushed(true);
			activeMainMenuItem = action;
			Registry.SetValue(RegKey, "ActiveMainMenuItem", activeMainMenuItem.Name);
			// The hidden tool band's elements are shown in the floating tool bar's drop-down in
			// full-screen mode, so they are reordered only when the band comes back.
			if (reorderTabsAfterSelection && !fullScreenMode)
			{
				MainToolBar.ShiftElementToLastLine (action.Element);
			}
		}
		#endregion

		#region SetMode
		/// <summary>
		/// Set new paint tool, release current paint tool.
		/// </summary>
		/// <param name="newMode">Tool we should select.</param>
		public void SetMode(PaintTool newMode)
		{
			if (newMode == null)
			{
				newMode = this.defaultMode;
			}
			// Consider tool panel buttons as not pushed and remove all saved values (we should
			// not keep status, because we do not want to keep fill movements and so on when
			// user selected other mode).
			mode.SetPushed (mode == activeMainMenuItem);
			mode.ClearStatus();
			
			// Cancel current operation as it's not useful anymore.
			mode.Cancel();
			newMode.SelectTool ();

			// If we have an submenu with defaul behaviour active, we should set default
			// paint tool.
			// This piece of code is really mean - we first check whether chosen tool is
			// default, if it is, we should find whether it belongs to
			// active submenu action. If all is true we should set
			// new default mode in the action.
			if (this.activeMainMenuItem is SubMenuAction)
			{
				SubMenuAction smenu = activeMainMenuItem as SubMenuAction;
				// The tool becomes the default of the active submenu only if it appears in one of
				// that submenu's menus.
				if (smenu.DefaultPaintTool != null ||
					newMode != this.defaultMode
					)
				{
					bool changed = false;
					foreach (ToolMenu menu in smenu.Menus)
					{
						foreach (ToolPanelElement element in menu.Elements)
						{
							if (element.Tag == newMode)
							{
								changed = true;
								break;
							}
						}
						if (changed) break;
					}
					if (changed)
					{
						smenu.DefaultPaintTool = newMode;
					}
				}
			}
			
			// Temporary tools never become defaultMode, so defaultMode can always be returned to
			// after they are used.
			if (!newMode.TemporaryTool())
			{
				defaultMode = newMode;
			}
			mode = newMode;
			mode.SetPushed(true);
			Registry.SetValue(RegKey, "Mode", mode.Name);
			// A press that started under the old tool is forgotten, so the new tool does not
			// receive a move without a down.
			BitmapZoomer.ForgetMouseDown();
		}
		#endregion
		
		#region DoUndo + DoRedo
		/// <summary>
		/// Do undo: take last element of stack and put current image to redo stack.
		/// </summary>
		public void DoUndo ()
		{
			if (undoStack.Count == 0)
			{
				MessageBox.Show ("Nothing to undo");
				return;
			}
			this.Mode.ClearStatus();
			if (lastModifications != null)
			{
				lastModifications.Dispose();
				lastModifications = null;
			}
			Bitmap lastBitmap = undoStack[undoStack.Count - 1];
			// The displayed bitmap itself moves to the redo stack without being copied. From now
			// on the stack owns it.
			redoStack.Add (this.BitmapZoomer.Bitmap);
			this.BitmapZoomer.Bitmap = lastBitmap;
			
			undoStack.RemoveAt(undoStack.Count - 1);
			// A new baseline copy is needed so that the next PushToUndo stores the restored
			// picture.
			lastModifications = BitmapCloner.CloneBitmap (this.BitmapZoomer.Bitmap);
		}
		
		/// <summary>
		/// Do redo: take last element of stack and put current image to undo stack.
		/// </summary>
		public void DoRedo ()
		{
			if (redoStack.Count == 0)
			{
				MessageBox.Show ("Nothing to redo");
				return;
			}
			this.Mode.ClearStatus();
			if (lastModifications != null)
			{
				lastModifications.Dispose();
				lastModifications = null;
			}
			Bitmap lastBitmap = redoStack[redoStack.Count - 1];
			// This mirrors DoUndo: the displayed bitmap is handed to the undo stack, and the redo
			// bitmap becomes the current one.
			undoStack.Add (this.BitmapZoomer.Bitmap);
			this.BitmapZoomer.Bitmap = lastBitmap;
			
			redoStack.RemoveAt (redoStack.Count - 1);
			lastModifications = BitmapCloner.CloneBitmap (this.BitmapZoomer.Bitmap);
		}
		#endregion
		
		#region PaletteControl_ColorSelected
		/// <summary>
		/// Palette control color selected event handler. It updates all form color sensitive controls.
		/// </summary>
		private void PaletteControl_ColorSelected(object sender, System.EventArgs e)
		{
			PaletteSelectedColor = PaletteControl.SelectedColor;
		}
		#endregion
		
		#region BitmapZoomer_ZoomFactorChanged
		/// <summary>
		/// ZoomFactor changed event handler. It scrolls to the selection.
		/// </summary>
		private void BitmapZoomer_ZoomFactorChanged(object sender, System.EventArgs e)
		{
			if (BitmapZoomer.SelectionRect.Width != 0 && BitmapZoomer.SelectionRect.Height != 0)
			{
				// The view scrolls so the selection sits 5 px in from the corner at the new zoom.
				// For example, X 40 at 200 % gives (40 - 5) * 200 / 100 = 70.
				this.ScrollBox.Position = new System.Drawing.Point(
				    (BitmapZoomer.SelectionRect.X - 5) * BitmapZoomer.ZoomFactor / BitmapZoomer.ZoomFactorUnit,
					(BitmapZoomer.SelectionRect.Y - 5) * BitmapZoomer.ZoomFactor / BitmapZoomer.ZoomFactorUnit);
			}
		}
		#endregion
		
		#region Change size of a bitmap procedures
		/// <summary>
		/// Change size of a bitmap. At first call dialog, than resize image (by
		/// recreation, or by stretching if user asked for it).
		/// </summary>
		public void ChangeSize()
		{
			SizeForm form;

			form = new SizeForm();
			form.WidthEdit = this.BitmapZoomer.Bitmap.Width;
			form.HeightEdit = this.BitmapZoomer.Bitmap.Height;
			form.ResizeCheck.Visible = true;
			if (form.ShowDialog() == DialogResult.OK)
			{
				Registry.SetValue (RegKey, "ImageWidth", form.WidthEdit);
				Registry.SetValue (RegKey, "ImageHeight", form.HeightEdit);

				Bitmap b = new Bitmap (form.WidthEdit, form.HeightEdit, PixelFormat.Format32bppRgb);
				Graphics g = Graphics.FromImage (b);
				// The whole new bitmap is first filled with the selected colour, so any area
				// beyond the old picture shows that colour.
				g.FillRectangle (
					new SolidBrush (PaletteSelectedColor),
					0, 0, form.WidthEdit + 1, form.HeightEdit + 1);
				// When checked, the picture is stretched to the new size; otherwise it is copied
				// at 1:1 and clipped or padded.
				if (form.ResizeCheck.Checked)
				{
					g.DrawImage (this.BitmapZoomer.Bitmap, new Rectangle (0, 0, form.WidthEdit, form.HeightEdit),
						new Rectangle (0, 0, this.BitmapZoomer.Bitmap.Width, this.BitmapZoomer.Bitmap.Height),
						GraphicsUnit.Pixel);
				}
				else
				{
					g.DrawImage (this.BitmapZoomer.Bitmap,
						new Rectangle (0, 0, this.BitmapZoomer.Bitmap.Width, this.BitmapZoomer.Bitmap.Height),
						new Rectangle (0, 0, this.BitmapZoomer.Bitmap.Width, this.BitmapZoomer.Bitmap.Height),
						GraphicsUnit.Pixel);
				}
				// The old bitmap is disposed only after it has been drawn. PushToUndo then stores
				// the pre-resize baseline as the undo entry.
				this.BitmapZoomer.Bitmap.Dispose();
				g.Dispose();
				this.BitmapZoomer.Bitmap = b;
				this.Mode.ClearStatus();
				PushToUndo();
			}
			form.Dispose();
		}
		#endregion
		
		#region PocketPictureForm_Closing
		/// <summary>
		/// Form closing event handler.
		/// </summary>
		private void PocketPictureForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// We should ask user whether we save image if it has unsaved modifications.
			if (this.hasUnsavedModifications)
			{
				DialogResult result = MessageBox.Show ("Your image has unsaved modifications. Really " +
					"quit?", "Save confirmation", MessageBoxButtons.OKCancel, MessageBoxIcon.None,
					MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}
		#endregion

		#region MainToolBar_ClickElement
		/// <summary>Element was clicked. Call appropriate action.</summary>
		/// <param name="elem">Clicked element.</param>
		/// <param name="x">X coordinate of point on element, where cursor was clicked.</param>
		/// <param name="y">Y coordinate of point on element, where cursor was clicked.</param>
		/// <returns>True if we should close drop down on item click.</returns>
		private bool MainToolBar_ClickElement(ToolPanelElement elem, int x, int y)
		{
			if (elem is ColorElement)
			{
				ColorElement celem = (ColorElement)elem;
				// A colour cell that is already pushed opens the HSV editor in HSV mode; otherwise
				// clicking a colour cell just selects that colour.
				if (elem.IsPushed && paletteAsHSV)
				{
					elem.Panel.DisplayDropDownMenuForToolBand
						(elem, new HSVDropDownControl (this, celem), this.ToolBand);
				}
				else
				{
					PaletteSelectedColor = celem.Color;
				}
				return true;
			}
			// In hint mode, the first click on an element shows its hint. A second click on the
			// same element performs the action.
			if (
				educationalMode &&
				this.lastElement != elem &&
				elem.Tag != null)
			{
				SolriLia.CommonLibrary.HintLabel label = new SolriLia.CommonLibrary.HintLabel(this, ((Action)elem.Tag).Hint + ".\r\nPress again to do this action.");
				elem.Panel.DisplayDropDownMenuForToolBand (elem, label, this.ToolBand);
				lastElement = elem;
				return false;
			}
			lastElement = elem;
			if (elem.Tag != null)
			{
				// If action is not pushed and this not the main screen panel (it should
				// always be with dropdown), make it push and unpush manually.
				if (elem.Panel != MainToolBar)
				{
					// The element is pushed and released again just to flash it, because only the
					// main tool bar keeps a pushed state.
					elem.IsPushed = !elem.IsPushed;
					elem.Refresh();
					elem.IsPushed = !elem.IsPushed;
					elem.Refresh();
				}
				((Action)elem.Tag).DoAction();
				// Each action decides whether its drop-down closes after the click.
				return ((Action)elem.Tag).CloseDropDownOnClick;
			}
			else if (elem.ChildElements.Count > 0)
			{
				elem.Panel.DisplayDropDownMenu (elem);
			}
			return false;
		}
		#endregion

		#region BitmapZoomer_MouseUp
		private void BitmapZoomer_BitmapMouseUp(int x, int y)
		{ 
			mode.MouseUp ();
		}
		#endregion
		
		#region ShowColorDialog
		/// <summary>
		/// Show colors dialog. User can select color and add color to palette.
		/// </summary>
		public void ShowColorDialog()
		{
			ColorDialog colorDialog = new ColorDialog (paletteAsHSV);
			colorDialog.ColorEdit = PaletteSelectedColor;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				PaletteSelectedColor = colorDialog.ColorEdit;
			}
			colorDialog.Dispose();
		}
		#endregion

		#region Fields containing form components.
		private System.ComponentModel.IContainer components;
		#endregion
		
		#region Dispose function
		/// <summary>
		/// Releases the resources used by the Form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region InitializeComponent
		/// <summary>
		/// Initialize compontents for form. This is designed-time generated code.
		/// </summary>
		private void InitializeComponent()
		{
			this.ImageList = new System.Windows.Forms.ImageList();
			HintLabel = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.ScrollBox = new SolriLia.CommonLibrary.ScrollBox();
			this.BitmapZoomer = new SolriLia.PocketPicture.BitmapZoomer();
			this.PaletteControl = new SolriLia.PocketPicture.PaletteControl();
			this.ToolBand = new SolriLia.CommonLibrary.ToolBand();
			this.MainToolBar = new SolriLia.CommonLibrary.ToolPanel();
			this.toolPanel1 = new SolriLia.CommonLibrary.ToolPanel();
			this.toolPanel2 = new SolriLia.CommonLibrary.ToolPanel();
			this.smallPaletteControl1 = new SolriLia.PocketPicture.SmallPaletteControl();
			this.toolPanel4 = new SolriLia.CommonLibrary.ToolPanel();
			
			this.panel1.SuspendLayout();
			this.ScrollBox.SuspendLayout();
			this.ToolBand.SuspendLayout();
			this.SuspendLayout();
			
			// 
			// ImageList
			// 
			this.ImageList.ImageSize = new System.Drawing.Size(32, 32);

			// 
			// HintLabel
			// 
			HintLabel.Dock = DockStyle.Bottom;
			HintLabel.Location = new Point(128, 392);
			HintLabel.Name = "HintLabel";
			HintLabel.Size = new System.Drawing.Size(512, 32);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ScrollBox);
			this.panel1.Controls.Add (HintLabel);
			this.panel1.Controls.Add(this.PaletteControl);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(640, 424);

			// 
			// ScrollBox
			// 
			this.ScrollBox.CenterControlIfSmall = true;
			this.ScrollBox.Controls.Add(this.BitmapZoomer);
			this.ScrollBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ScrollBox.Location = new System.Drawing.Point(128, 0);
			this.ScrollBox.Name = "ScrollBox";
			this.ScrollBox.Position = new System.Drawing.Point(-249, -189);
			this.ScrollBox.ScrollableControl = this.BitmapZoomer;
			this.ScrollBox.Size = new System.Drawing.Size(512, 392);
			this.ScrollBox.TabIndex = 3;
			
			// 
			// BitmapZoomer
			// 
			this.BitmapZoomer.BackColor = System.Drawing.Color.White;
			this.BitmapZoomer.Bitmap = null;
			this.BitmapZoomer.ForeColor = System.Drawing.Color.Silver;
			this.BitmapZoomer.Location = new System.Drawing.Point(0, 0);
			this.BitmapZoomer.Name = "BitmapZoomer";
			this.BitmapZoomer.SelectionRect = new System.Drawing.Rectangle(0, 0, 0, 0);
			this.BitmapZoomer.ShowGridOnZoomGreaterThan = 7;
			this.BitmapZoomer.Size = new System.Drawing.Size(512, 392);
			this.BitmapZoomer.TabIndex = 1;
			this.BitmapZoomer.Text = "bitmapZoomer1";
			this.BitmapZoomer.XLargeChange = 0;
			this.BitmapZoomer.XMaxScroll = 0;
			this.BitmapZoomer.XScroll = -249;
			this.BitmapZoomer.XSmallChange = 0;
			this.BitmapZoomer.YLargeChange = 0;
			this.BitmapZoomer.YMaxScroll = 0;
			this.BitmapZoomer.YScroll = -189;
			this.BitmapZoomer.YSmallChange = 0;
			this.BitmapZoomer.ZoomFactor = 5;
			this.BitmapZoomer.ZoomFactorChanged += new System.EventHandler(this.BitmapZoomer_ZoomFactorChanged);
			this.BitmapZoomer.BitmapMouseDown += new SolriLia.PocketPicture.BitmapMouseDownHandler(this.BitmapZoomer_BitmapMouseDown);
			this.BitmapZoomer.BitmapMouseMove += new SolriLia.PocketPicture.BitmapMouseDownHandler(this.BitmapZoomer_BitmapMouseMove);
			this.BitmapZoomer.BitmapMouseUp += new SolriLia.PocketPicture.BitmapMouseDownHandler(this.BitmapZoomer_BitmapMouseUp);
			
			// 
			// paletteControl1
			// 
			this.PaletteControl.ColorsInRow = 5;
			this.PaletteControl.Dock = System.Windows.Forms.DockStyle.Left;
			this.PaletteControl.ForeColor = System.Drawing.SystemColors.ControlDark;
			this.PaletteControl.Location = new System.Drawing.Point(0, 0);
			this.PaletteControl.Name = "PaletteControl";
			this.PaletteControl.RectangleSize = 24;
			this.PaletteControl.SelectedColor = System.Drawing.Color.Black;
			this.PaletteControl.Size = new System.Drawing.Size(128, 424);
			this.PaletteControl.SpanSize = 4;
			this.PaletteControl.TabIndex = 0;
			this.PaletteControl.Text = "paletteControl1";
			this.PaletteControl.ColorSelected += new System.EventHandler(this.PaletteControl_ColorSelected);
			// 
			// ToolBand
			// 
			this.ToolBand.Controls.Add(this.MainToolBar);
			this.ToolBand.Controls.Add (this.toolPanel1);
			this.ToolBand.Controls.Add (this.toolPanel2);
			this.ToolBand.Controls.Add(this.smallPaletteControl1);
			this.ToolBand.Controls.Add (this.toolPanel4);
			this.ToolBand.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ToolBand.Location = new System.Drawing.Point(0, 424);
			this.ToolBand.Name = "toolBand1";
			this.ToolBand.Size = new System.Drawing.Size(640, 56);
			// 
			// MainToolBar
			// 
			this.MainToolBar.BackColor = System.Drawing.Color.White;
			this.MainToolBar.ElementBackColor = System.Drawing.Color.LightGray;
			this.MainToolBar.FixedArea = -1;
			this.MainToolBar.ForeColor = System.Drawing.Color.Gray;
			this.MainToolBar.ImageList = this.ImageList;
			this.MainToolBar.ImageSize = 32;
			this.MainToolBar.LayoutMethod = System.Windows.Forms.Orientation.Horizontal;
			this.MainToolBar.Location = new System.Drawing.Point(25, 12);
			this.MainToolBar.Name = "MainToolBar";
			this.MainToolBar.SelectionColor = System.Drawing.Color.White;
			this.MainToolBar.SelectionTextColor = System.Drawing.Color.Black;
			this.MainToolBar.ShowGrid = true;
			this.MainToolBar.ShowText = SolriLia.CommonLibrary.ShowTextEnum.ShowTextIfNoImage;
			this.MainToolBar.Size = new System.Drawing.Size(39, 26);
			this.MainToolBar.SpanSize = 12;
			this.MainToolBar.TabIndex = 5;
			this.MainToolBar.Text = "toolPanel1";
			this.MainToolBar.TextPosition = SolriLia.CommonLibrary.TextPositionEnum.TextAfterImage;
			this.MainToolBar.ClickElement += new SolriLia.CommonLibrary.ClickElement(this.MainToolBar_ClickElement);
			// 
			// toolPanel1
			// 
			this.toolPanel1.BackColor = System.Drawing.Color.White;
			this.toolPanel1.ElementBackColor = System.Drawing.Color.White;
			this.toolPanel1.FixedArea = -1;
			this.toolPanel1.ForeColor = System.Drawing.Color.Gray;
			this.toolPanel1.ImageList = this.ImageList;
			this.toolPanel1.ImageSize = 32;
			this.toolPanel1.LayoutMethod = System.Windows.Forms.Orientation.Horizontal;
			this.toolPanel1.Location = new System.Drawing.Point(70, 12);
			this.toolPanel1.Name = "toolPanel1";
			this.toolPanel1.SelectionColor = System.Drawing.Color.SkyBlue;
			this.toolPanel1.SelectionTextColor = System.Drawing.Color.Black;
			this.toolPanel1.ShowGrid = true;
			this.toolPanel1.ShowText = SolriLia.CommonLibrary.ShowTextEnum.ShowTextIfNoImage;
			this.toolPanel1.Size = new System.Drawing.Size(43, 26);
			this.toolPanel1.SpanSize = 12;
			this.toolPanel1.TabIndex = 7;
			this.toolPanel1.Text = "toolPanel1";
			this.toolPanel1.TextPosition = SolriLia.CommonLibrary.TextPositionEnum.TextAfterImage;
			this.toolPanel1.ClickElement += new SolriLia.CommonLibrary.ClickElement(this.MainToolBar_ClickElement);
			// 
			// toolPanel2
			// 
			this.toolPanel2.BackColor = System.Drawing.Color.White;
			this.toolPanel2.ElementBackColor = System.Drawing.Color.White;
			this.toolPanel2.FixedArea = -1;
			this.toolPanel2.ForeColor = System.Drawing.Color.Gray;
			this.toolPanel2.ImageList = this.ImageList;
			this.toolPanel2.ImageSize = 32;
			this.toolPanel2.LayoutMethod = System.Windows.Forms.Orientation.Horizontal;
			this.toolPanel2.Location = new System.Drawing.Point(160, 12);
			this.toolPanel2.Name = "toolPanel2";
			this.toolPanel2.SelectionColor = System.Drawing.Color.SkyBlue;
			this.toolPanel2.SelectionTextColor = System.Drawing.Color.Black;
			this.toolPanel2.ShowGrid = true;
			this.toolPanel2.ShowText = SolriLia.CommonLibrary.ShowTextEnum.ShowTextIfNoImage;
			this.toolPanel2.Size = new System.Drawing.Size(47, 26);
			this.toolPanel2.SpanSize = 12;
			this.toolPanel2.TabIndex = 8;
			this.toolPanel2.Text = "toolPanel1";
			this.toolPanel2.TextPosition = SolriLia.CommonLibrary.TextPositionEnum.TextAfterImage;
			this.toolPanel2.ClickElement += new SolriLia.CommonLibrary.ClickElement(this.MainToolBar_ClickElement);
			
			// 
			// smallPaletteControl1
			// 
			this.smallPaletteControl1.BackColor = System.Drawing.Color.LightGray;
			this.smallPaletteControl1.ElementBackColor = System.Drawing.Color.LightGray;
			this.smallPaletteControl1.FixedArea = -1;
			this.smallPaletteControl1.ForeColor = System.Drawing.Color.Gray;
			this.smallPaletteControl1.ImageList = null;
			this.smallPaletteControl1.ImageSize = 20;
			this.smallPaletteControl1.LayoutMethod = System.Windows.Forms.Orientation.Horizontal;
			this.smallPaletteControl1.Location = new System.Drawing.Point(485, 6);
			this.smallPaletteControl1.Name = "smallPaletteControl1";
			this.smallPaletteControl1.SelectionColor = System.Drawing.Color.White;
			this.smallPaletteControl1.SelectionTextColor = System.Drawing.Color.White;
			this.smallPaletteControl1.ShowGrid = true;
			this.smallPaletteControl1.ShowText = SolriLia.CommonLibrary.ShowTextEnum.ShowTextIfNoImage;
			this.smallPaletteControl1.Size = new System.Drawing.Size(113, 41);
			this.smallPaletteControl1.SpanSize = 6;
			this.smallPaletteControl1.TabIndex = 6;
			this.smallPaletteControl1.Text = "smallPaletteControl1";
			this.smallPaletteControl1.TextPosition = SolriLia.CommonLibrary.TextPositionEnum.TextAfterImage;
			this.smallPaletteControl1.ClickElement += new SolriLia.CommonLibrary.ClickElement(this.MainToolBar_ClickElement);
			// 
			// toolPanel4
			// 
			this.toolPanel4.BackColor = System.Drawing.Color.White;
			this.toolPanel4.ElementBackColor = System.Drawing.Color.White;
			this.toolPanel4.FixedArea = -1;
			this.toolPanel4.ForeColor = System.Drawing.Color.Gray;
			this.toolPanel4.ImageList = this.ImageList;
			this.toolPanel4.ImageSize = 32;
			this.toolPanel4.LayoutMethod = System.Windows.Forms.Orientation.Horizontal;
			this.toolPanel4.Location = new System.Drawing.Point(213, 12);
			this.toolPanel4.Name = "toolPanel4";
			this.toolPanel4.SelectionColor = System.Drawing.Color.White;
			this.toolPanel4.SelectionTextColor = System.Drawing.Color.Black;
			this.toolPanel4.ShowGrid = true;
			this.toolPanel4.ShowText = SolriLia.CommonLibrary.ShowTextEnum.ShowTextIfNoImage;
			this.toolPanel4.Size = new System.Drawing.Size(46, 26);
			this.toolPanel4.SpanSize = 12;
			this.toolPanel4.TabIndex = 10;
			this.toolPanel4.Text = "toolPanel1";
			this.toolPanel4.TextPosition = SolriLia.CommonLibrary.TextPositionEnum.TextAfterImage;
			this.toolPanel4.ClickElement += new SolriLia.CommonLibrary.ClickElement(this.MainToolBar_ClickElement);
			// 
			// PocketPictureForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = false;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.ToolBand);
			this.Location = new System.Drawing.Point(0, 52);
			this.Name = "PocketPictureForm";
			this.Text = "PocketPicture";
			this.Resize += new System.EventHandler(this.PocketPictureForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PocketPictureForm_Closing);
			
			this.panel1.ResumeLayout(false);
			this.ScrollBox.ResumeLayout(false);
			this.ToolBand.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
