using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using SolriLia.CommonLibrary;


namespace SolriLia.PocketPicture
{
    /// <summary>
    /// Representation of an action in the user interface
    /// </summary>
    public class Action
    {
        /// <summary>
        /// An action is one toolbar or menu entry. Set Name, ImageName, ParentName and Hint before
        /// CreateUI, which builds the gui element; Element stays null until then.
        /// </summary>
        private PocketPictureForm form;     //access to form
        private int imageIndex = -1;        //index of icon to use in form.ImageList
        private ToolPanelElement element;   //element in gui that is associated with this action
        private ToolMenu parentMenu;        //parent menu of this action in gui
        private int ownImageIndex;          //index of own icon, preserved even if dropdown child menu has another one
        private bool horizontalDropDown = false;    //if true, children in drop down will be boeside, 
                                                    //vertical menu (more than a line high, slow closing)
        private bool showImagesInDropDown = true;
        private bool displayCheckBoxIfNoImage = true;
        private bool closeDropDownOnClick = true;
        private bool createImageWithTextIfNoImage = true;
        private string name;            //Text shown in gui for this action
        private string parentName = "MainToolBar"; //name of parent in gui
        private string imageName;       //name of resource to find image in resources
        private bool createChildMenu;   //should this action create a drop down menu? If yes menu will be horizontal
        private string hint;            //text to show in hint label

        public bool HorizontalDropDown
        {
            get { return horizontalDropDown;}
            set { horizontalDropDown = value;}
        }

        public bool ShowImagesInDropDown
        {
            get { return showImagesInDropDown; }
            set { showImagesInDropDown = value; }
        }

        public bool DisplayCheckBoxIfNoImage
        {
            get { return displayCheckBoxIfNoImage;}
            set { displayCheckBoxIfNoImage = value;}
        }

        /// <summary>
        /// access to form
        /// </summary>
        public PocketPictureForm Form
        {
            get { return form; }
            set { form = value; }
        }
        
        /// <summary>
        /// element in gui that is associated with this action
        /// </summary>
        public ToolPanelElement Element
        {
            get { return element; }
        }

        /// <summary>
        /// true if image should be unset when drop down button is pressed, otherwise false
        /// </summary>
        public bool CloseDropDownOnClick
        {
            get { return closeDropDownOnClick; }
            set { closeDropDownOnClick = value; }
        }

        /// <summary>
        /// makes an image with text, like HSV button has default image
        /// </summary>
        public bool CreateImageWithTextIfNoImage
        {
            get { return createImageWithTextIfNoImage; }
            set { createImageWithTextIfNoImage = value; }
        }
       
        /// <summary>
        /// parent menu of this action in gui
        /// </summary>
        public ToolMenu ParentMenu
        {
            get { return parentMenu; }
        }

        /// <summary>
        /// index of icon to use in form.ImageList
        /// </summary>
        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        /// <summary>
        /// index of own icon, preserved even if dropdown child menu has another one
        /// </summary>
        public int OwnImageIndex
        {
            get { return ownImageIndex; }
        }
        
        /// <summary>
        /// Text shown in gui for this action
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// name of resource to find image in resources
        /// </summary>
        public string ImageName
        {
            get { return imageName; }
            set { imageName = value; }
        }

        /// <summary>
        /// name of parent in gui
        /// </summary>
        public string ParentName
        {
            get { return parentName; }
            set { parentName = value; }
        }

        /// <summary>
        /// text to show in hint label
        /// </summary>
        public string Hint
        {
            get { return hint; }
            set { hint = value; }
        }

        /// <summary>
        /// should this action create a drop down menu? If yes menu will be horizontal
        /// </summary>
        public bool CreateChildMenu
        {
            get { return createChildMenu; }
            set { createChildMenu = value; }
        }    

        /// <summary>
        /// draw image associated with this action. If you want own image, override this
        /// don't forget to set ImageName to NULL. MUST take into account 
        /// form.ImageList.ImageSize
        /// </summary>
        /// <param name="gr">Graphics with which to draw</param>
        public virtual void DrawImage(Graphics gr)
        {
            if (createImageWithTextIfNoImage)
            {
                using (Font font = new Font("Arial", 7, FontStyle.Regular))
                using (SolidBrush brush = new SolidBrush(Color.Black))
                    gr.DrawString(name, font, brush, 0, 0);
            }           
        }
        
        /// <summary>
        /// Creates UI for this action in UI.
        /// If overriding, dont forget to call base function
        /// </summary>
        /// <param name="form">form to work with</param>
        public virtual void CreateUI(PocketPictureForm form)
        {
            // This is stored first because the fallback icon below reads Form.ImageList through
            // the Form property.
            this.form = form;

            /// find icon resource
            if (imageIndex == -1 && imageName != null && imageName != "")
            {
                object image = null;
                /// reguired size
                try
                {
                    // The size-specific resource is tried first: ImageName "Info" is looked up as
                    // "Info16", then as "Info". A missing resource set is caught and treated as no
                    // image.
                    image = SolriLia.PocketPicture.Properties.Resources.ResourceManager.GetObject(ImageName + "16");
                }
                catch (System.Resources.MissingManifestResourceException)
                {
                    image = null;
                }
                if (image == null)
                { //try any size
                    try
                    {
                        image = SolriLia.PocketPicture.Properties.Resources.ResourceManager.GetObject(ImageName);
                    }
                    catch (System.Resources.MissingManifestResourceException) { }
                }

                if (image != null)
                {
                    // The resource must be a Bitmap; any other type throws here.
                    Bitmap icon = (Bitmap)image;
                    // Count is read before Add, so it is the index the new icon lands at.
                    imageIndex = form.ImageList.Images.Count;
                    form.ImageList.Images.Add(icon);
                }
            }

            // This is reached when ImageName is empty or no resource matched. The icon is a white
            // square of ImageList.ImageSize with whatever DrawImage paints, and it stays plain
            // white when CreateImageWithTextIfNoImage is off. After this block imageIndex is never
            // -1.
            if (imageIndex == -1)
            {
                /// make an image with text instead
                Bitmap bmp = new Bitmap(Form.ImageList.ImageSize.Width, Form.ImageList.ImageSize.Height);
                Graphics gr = Graphics.FromImage(bmp);
                gr.FillRectangle(new SolidBrush(Color.White), 0, 0, Form.ImageList.ImageSize.Width, Form.ImageList.ImageSize.Height);
                DrawImage(gr);
                gr.Dispose();
                imageIndex = form.ImageList.Images.Count;
                form.ImageList.Images.Add(bmp);
            }

            List<ToolPanelElement> parentElementCollection;

            /// find parent menu
            if (parentName == "MainToolBar")
            {
                // "MainToolBar" is the one reserved parent name; actions placed there have no
                // ParentMenu.
                parentElementCollection = form.MainToolBar.ChildElements;
                this.parentMenu = null;
            }
            else
            {
                // Any other ParentName must already be a key in form.Menus when this runs.
                // Otherwise the assert fires, parentMenu stays null and the next line throws.
                bool found = form.Menus.TryGetValue(parentName, out parentMenu);
                Trace.Assert(found, "Could not find parent menu " + parentName + " for action" + name);
                parentElementCollection = parentMenu.Elements;
            }

            /// create gui element for this action
            ToolPanelElement newElement = new ToolPanelElement();
            if (imageIndex != -1)
                newElement.ImageIndex = imageIndex;
            newElement.Text = Name;
            newElement.Tag = this; //this action will find its gui element from this tag           
            // Horizontal drop-downs show children as icons with text below, and the text appears
            // only when a child has no image. Vertical ones always show text after the icon.
            if (horizontalDropDown)
            {
                newElement.DropDownOrientation = Orientation.Horizontal;
                newElement.DropDownShowText = ShowTextEnum.ShowTextIfNoImage;
                newElement.DropDownTextPosition = TextPositionEnum.TextBelowImage;
            }
            else
            {
                newElement.DropDownOrientation = Orientation.Vertical;
                newElement.DropDownShowText = ShowTextEnum.AlwaysShowText;
                newElement.DropDownTextPosition = TextPositionEnum.TextAfterImage;
            }
            parentElementCollection.Add(newElement);
            element = newElement;

            // This records the icon chosen at creation. ImageIndex can later be changed to show a
            // child's icon, and this value keeps the original.
            ownImageIndex = imageIndex;

            // This overwrites any CloseDropDownOnClick set before CreateUI, so a different value
            // has to be set afterwards, as the Quit and Options actions do in DoAction.
            closeDropDownOnClick = !createChildMenu; //can't close if has creates child            
        }

        /// <summary>
        /// does action designated by this object
        /// </summary>
        public virtual void DoAction()
        {
            // The submenu actions whose menus hold this action show its icon.
            foreach (ToolPanelElement mainElement in form.MainToolBar.ChildElements)
            {
                SubMenuAction subMenu = mainElement.Tag as SubMenuAction;
                if (subMenu != null && parentMenu != null && Array.IndexOf(subMenu.Menus, parentMenu) >= 0)
                {
                    subMenu.UpdatePicture(this);
                }
            }
        }

        /// <summary>
        /// sets or unsets push on element
        /// </summary>
        /// <param name="on">true to turn push on</param>
        public void SetPushed(bool on)
        {
            // This needs CreateUI to have run, because Element is null before that.
            Element.IsPushed = on;
            Element.Refresh();
        }

        /// <summary>
        /// this function is called when some children of this action's parent menu 
        /// do action, and this action should draw image
        /// </summary>
        /// <param name="childAction">action, do have done child</param>
        public virtual void UpdatePicture(Action childAction)
        {
        }
    }

    public class AboutAction : Action
    {
        /// <summary>
        /// set member variables
        /// </summary>
        public AboutAction()
        {
            // ParentName must be "MainToolBar" or a key in the form's menu table, and ImageName is
            // looked up with a "16" suffix first.
            Name = "About";
            ImageName = "Info";
            ParentName = "File2";
            Hint = "Show info about this program and its authors";
        }

        public override void DoAction()
        {
            AboutDialog dlg = new AboutDialog();
            dlg.ShowDialog();
            dlg.Dispose();
            base.DoAction();
        }
    }

    public class NewAction : Action
    {
        public NewAction()
        {
            Name = "New";
            ImageName = "NewAction";
            ParentName = "File1";
            Hint = "Create new image";
        }

        public override void DoAction()
        {
            // This returns before any dialog when CheckSaved reports false, and the current
            // picture is left untouched.
            if (!Form.CheckSaved())
            {
                return;
            }

            SizeForm dlg = new SizeForm();
            // The dialog offers the size from the last confirmed New, with 32 as the fallback when
            // the value or the key is absent.
            dlg.WidthEdit = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(PocketPictureForm.RegKey, "ImageWidth", 32) ?? 32);
            dlg.HeightEdit = Convert.ToInt32(Microsoft.Win32.Registry.GetValue(PocketPictureForm.RegKey, "ImageHeight", 32) ?? 32);
            // The resize option of this dialog does not apply to a new picture, so it is hidden.
            dlg.ResizeCheck.Visible = false;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The size is stored only on OK, so cancelling keeps the previously remembered
                // size.
                Microsoft.Win32.Registry.SetValue(PocketPictureForm.RegKey, "ImageWidth", dlg.WidthEdit);
                Microsoft.Win32.Registry.SetValue(PocketPictureForm.RegKey, "ImageHeight", dlg.HeightEdit);
                Form.NewBitmap(dlg.WidthEdit, dlg.HeightEdit);
            }
            dlg.Dispose();
            base.DoAction();
        }
    }

    public class OpenAction : Action
    {

        public OpenAction()
        {
            Name = "Open";
            ImageName = "OpenAction";
            ParentName = "File1";
            Hint = "Open existing image";
        }

        public override void DoAction()
        {
            if (!Form.CheckSaved())
                return;

            // The standard dialog always starts in "My Pictures" and remembers nothing. Only the
            // custom dialog below reads and updates LastDirectory.
            if (Form.UseStandartFileDialog)
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.InitialDirectory = "My Pictures";
                dlg.Filter = "Image Files (*.BMP;*.JPG;*.PNG;*.GIF)|*.bmp;*.jpg;*.gif;*.png|All files (*.*)|*.*";

                if (dlg.ShowDialog() == DialogResult.OK)
                    OpenChosenFile(dlg.FileName);
                dlg.Dispose();
            }
            else
            {
                /// custom dialog
                string initialDirectory = (string)Microsoft.Win32.Registry.GetValue(PocketPictureForm.RegKey, "LastDirectory", "\\My Documents");

                // LastDirectory is cast to string above, so it must hold a string. "\\My
                // Documents" is used when the value is absent.
                CompleteFileDialog dlg = new CompleteFileDialog();
                dlg.PreviewControl = new FileDialogPicturePreview(); 
                dlg.InitialDirectory = initialDirectory;
                dlg.Filter = "Image Files (*.BMP;*.JPG;*.PNG;*.GIF)|*.bmp;*.jpg;*.gif;*.png|All files (*.*)|*.*";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    /// save last directory where user looked at
                    /// WORKAROUND! CompleteFileDialog sets current directory to the selected file...
                    initialDirectory = System.IO.Path.GetDirectoryName(dlg.FileName);

                    // This stores the folder of the chosen file, so "\\My Documents\\a.bmp" gives
                    // "\\My Documents" and the next Open starts there. It is written before
                    // OpenFile, so it is kept even if opening fails.
                    Microsoft.Win32.Registry.SetValue(PocketPictureForm.RegKey, "LastDirectory", initialDirectory);

                    OpenChosenFile(dlg.FileName);
                }
                dlg.Dispose();
            }

            base.DoAction();
        }

        /// <summary>
        /// Opens the chosen file, or says that it is no picture; the current picture then stays.
        /// </summary>
        private void OpenChosenFile(string fileName)
        {
            try
            {
                Form.OpenFile(fileName);
            }
            catch (ArgumentException)
            {
                MessageBox.Show("This file is not a picture that can be opened.");
            }
        }
    }

    public class SaveAction : Action
    {
        public SaveAction()
        {
            Name = "Save";
            ImageName = "SaveAction";
            ParentName = "File1";
            Hint = "Save image";
        }

        public override void DoAction()
        {
            Form.Save();
            base.DoAction();
        }
    }

    public class SaveAsAction : Action
    {
        
        public SaveAsAction()
        {
            Name = "Save as";
            ImageName = "SaveAsAction";
            ParentName = "File1";
            Hint = "Save image as different name";
        }

        public override void DoAction()
        {
            Form.SaveAs();
            base.DoAction();
        }
    }

    public class ChangeSizeAction : Action
    {
     
        public ChangeSizeAction()
        {
            Name = "Change size";
            ImageName = "ChangeSizeAction";
            ParentName = "File1";
            Hint = "Change image size";
        }

        public override void DoAction()
        {
           
            Form.ChangeSize();
            base.DoAction();
        }
    }

    public class CloseAction : Action
    {    
        public CloseAction()
        {
            Name = "Quit";
            ImageName = "Close";
            ParentName = "File2";
            Hint = "Exit this program";
        }

        public override void DoAction()
        {
            // The flag is changed after Close returns, which replaces the value CreateUI set. It
            // stays false for any later use of this action.
            Form.Close();
            CloseDropDownOnClick = false;
            base.DoAction();
        }
    }

    public class OptionsAction : Action
    {
        /// <summary>
        /// set member variables
        /// </summary>
        public OptionsAction()
        {
            Name = "Options...";
            ImageName = "Options";
            ParentName = "File1";
            Hint = "Shows options dialog";
        }

        public override void DoAction()
        {
            PropertyEditors dlg = new PropertyEditors();            
            dlg.EditOnlyMarkedAsEditable = true;
            // This is captured before editing, since EditObject can change FullScreenMode and the
            // flag below depends on the mode before the edit.
            bool originalFullScreenMode = Form.FullScreenMode;
            if (dlg.EditObject(Form))
            {
                // Only properties marked as serializable are written, as one binary blob under
                // OtherOptions. That happens before the interface is rebuilt from the new values.
                Serialization ser = new Serialization();
                ser.SerializeOnlyMarkedAsSerializable = true;
                System.IO.MemoryStream strm = new System.IO.MemoryStream();
                ser.SaveObjProperties(Form, new System.IO.BinaryWriter(strm));
                Microsoft.Win32.Registry.SetValue(PocketPictureForm.RegKey, "OtherOptions", strm.ToArray());
                
                /// recreate user interface
                CloseDropDownOnClick = !originalFullScreenMode; /// workaround :(
                Form.UpdateControlCompositionFromProperties();  
            }
            else
            {
                // Cancelling restores closing on click, undoing a false left by an earlier
                // confirmed edit.
                CloseDropDownOnClick = true;
            }
            base.DoAction();
        }
    }    
}
