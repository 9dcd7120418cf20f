#define TRACE

using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;



namespace SolriLia.CommonLibrary {

  #region Property Editors Editor Form:  Props
  /// <summary>
  /// A property editor version of ListBox.
  /// </summary>
  public class Props : System.Windows.Forms.Form {
    /// <summary>
    /// the list of objects we're going to display
    /// </summary>
    private IList list;

    /// <summary>
    /// types that are inheriting from the type we're editing here
    /// (used for "Add" menu entries)
    /// </summary>
    private Type[] types;

    /// <summary>
    /// propery editor object (used for editing new items)
    /// </summary>
    private PropertyEditors pe;


    //Standard Constructor                                //Standard Constructor
    public Props( IList list, Type[] types, PropertyEditors pe ) {
      // Adding, deleting and reordering act directly on list. types lists what Add can create, and
      // pe edits single items.
      InitializeComponent();
      
      this.list = list;
      this.types = types;
      this.pe = pe;

      // The Add item gets one submenu entry per type only when there is a choice; otherwise
      // clicking it creates directly.
      if( types.Length > 1 ) {
        foreach( Type t in types ) {
          MenuItem mi = new MenuItem();
          mi.Text = t.Name;
          mi.Click += new EventHandler( this.menuItem1_Click );
          this.menuItem1.MenuItems.Add( mi );
        }
      } else {
        this.menuItem1.Click += new EventHandler( this.menuItem1_Click );
      }
      FillListBox();
    }

    private void FillListBox() {
      // The selection is read before Clear and restored only if that index still exists. After
      // deleting the last row, the old index equals the new count, so nothing is selected.
      int selIndex = this.listBox1.SelectedIndex;

      this.listBox1.BeginUpdate();
      this.listBox1.Items.Clear();
      foreach( Object o in this.list ) {
        this.listBox1.Items.Add( o );
      }
      this.listBox1.EndUpdate();

      if( selIndex < this.listBox1.Items.Count ) {
        this.listBox1.SelectedIndex = selIndex;
      }

    }

    /**************************************************************************************\
    * EVENT HANDLERS                              EVENT HANDLERS                           *
    \**************************************************************************************/
    #region Event Handlers
    //Menu -- add                                   //Menu -- add
    private void menuItem1_Click( object sender, System.EventArgs e ) {
      MenuItem mi = (MenuItem)sender;
      // With a single type, the top-level Add item is the sender and sits at index 0 of the main
      // menu, so types[0] is used. With several types, each submenu item's index matches its entry
      // in types.
      int typeIndex = mi.Parent.MenuItems.IndexOf( mi );

      // Each offered type needs a public parameterless constructor.
      ConstructorInfo ci = this.types[typeIndex].GetConstructor( new Type[0] );
      Object newObject = ci.Invoke( null );

      // The new object joins the list only when the edit reports true.
      if( this.pe.EditObject( newObject ) ) {
        this.list.Add( newObject );
        FillListBox();
      }
    }


    //Menu -- edit                                  //Menu -- edit
    private void menuItem2_Click( object sender, System.EventArgs e ) {
      if( this.listBox1.SelectedIndex == -1 ) return;
      Object o = this.listBox1.SelectedItem;
      if( this.pe.EditObject( o ) ) {
        FillListBox();
      }
    }

    
    //Menu -- delete                                //Menu -- delete
    private void menuItem3_Click( object sender, System.EventArgs e ) {
      if( this.listBox1.SelectedIndex == -1 ) return;

      // Button1, Yes, is the default.
      DialogResult s = 
        MessageBox.Show( "Really delete?",
                         "Delete confirmation",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.None,
                         MessageBoxDefaultButton.Button1 );
      if( s == DialogResult.Yes ) {
        this.list.RemoveAt( this.listBox1.SelectedIndex );
        FillListBox();
      }
    }


    //Menu -- close                                 //Menu -- close
    private void menuItem4_Click( object sender, System.EventArgs e ) {
      this.Close();
    }


    //Menu -- move up                               //Menu -- move up
    private void menuItem5_Click( object sender, System.EventArgs e ) {
      if( this.listBox1.SelectedIndex == -1 ) return;
      if( this.listBox1.SelectedIndex == 0 ) return;
      Object o = this.listBox1.SelectedItem;
      this.list.RemoveAt( this.listBox1.SelectedIndex );
      // The list box still holds the old selection here, so SelectedIndex-1 is the target slot.
      // Setting it before FillListBox makes the refill keep the moved item selected.
      this.list.Insert( this.listBox1.SelectedIndex-1, o );
      this.listBox1.SelectedIndex = this.listBox1.SelectedIndex-1;
      FillListBox();
    }


    //Menu -- move down                             //Menu -- move down
    private void menuItem6_Click( object sender, System.EventArgs e ) {
      if( this.listBox1.SelectedIndex == -1 ) return;
      if( this.listBox1.SelectedIndex == this.listBox1.Items.Count-1 ) return;
      Object o = this.listBox1.SelectedItem;
      this.list.RemoveAt( this.listBox1.SelectedIndex );
      // The list box still holds the old selection, so SelectedIndex+1 is the target slot. The
      // refill keeps the new selection.
      this.list.Insert( this.listBox1.SelectedIndex+1, o );
      this.listBox1.SelectedIndex = this.listBox1.SelectedIndex+1;
      FillListBox();
    }
    #endregion


    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }







    /**************************************************************************************\
    * GENERATED                                 GENERATED                                  *
    \**************************************************************************************/
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.mainMenu1 = new System.Windows.Forms.MainMenu();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.listBox1 = new System.Windows.Forms.ListBox();
      this.SuspendLayout();
      // 
      // mainMenu1
      // 
      this.mainMenu1.MenuItems.Add(this.menuItem1);
      this.mainMenu1.MenuItems.Add(this.menuItem2);
      this.mainMenu1.MenuItems.Add(this.menuItem3);
      this.mainMenu1.MenuItems.Add(this.menuItem5);
      this.mainMenu1.MenuItems.Add(this.menuItem6);
      this.mainMenu1.MenuItems.Add(this.menuItem4);
      // 
      // menuItem1
      // 
      this.menuItem1.Text = "Add";
      // 
      // menuItem2
      // 
      this.menuItem2.Text = "Edit";
      this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Text = "Delete";
      this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
      // 
      // menuItem5
      // 
      this.menuItem5.Text = "Move up";
      this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.Text = "Move down";
      this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
      // 
      // menuItem4
      // 
      this.menuItem4.Text = "Close";
      this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
      // 
      // listBox1
      // 
      this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listBox1.Location = new System.Drawing.Point(0, 0);
      this.listBox1.Name = "listBox1";
      this.listBox1.Size = new System.Drawing.Size(638, 450);
      this.listBox1.TabIndex = 0;
      // 
      // Props
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(638, 455);
      this.Controls.Add(this.listBox1);
      this.Menu = this.mainMenu1;
      this.Name = "Props";
      this.Text = "Props";
      this.ResumeLayout(false);

    }
    #endregion

    private MainMenu mainMenu1;
    private MenuItem menuItem1;
    private MenuItem menuItem2;
    private MenuItem menuItem3;
    private MenuItem menuItem4;
    private ListBox listBox1;
    private MenuItem menuItem5;
    private MenuItem menuItem6;

    private System.ComponentModel.IContainer components;

  }
  #endregion










  #region Property Editors: Base Type
  /**************************************************************************************\
  *                                                                                      *
  *     BaseEditor -- common base of the property editors                                *
  *                                                                                      *
  \**************************************************************************************/
  #region Class BaseEditor

  public class BaseEditor {
    private Type type;

    /// <summary>
    /// the type of Property that this BaseEditor can handle
    /// </summary>
    public Type Type {
      get {
        return this.type;
      }
      set {
        this.type = value;
      }
    }

    /// <summary>
    /// Returns text height in 96-DPI units, measured on the Graphics of a throwaway 1x1 bitmap.
    /// </summary>
    public static int MeasureStringHeight( Control ctrl, string text, Font font ) {
      // Measure using GDI+, because Compact Framework doesn't return the correct value here.
      Bitmap bm = new Bitmap( 1, 1 );
      Graphics g = Graphics.FromImage( bm );
      int res = (int)g.MeasureString( text, font ).Height;
      // The height is truncated to whole pixels, then rescaled to the forms' 96-DPI base: 26
      // pixels at DpiY 192 gives 13.
      res = (int)Math.Round( res * 96f/g.DpiY );
      g.Dispose();
      bm.Dispose();
      return res;
    }

    public BaseEditor() {}

  }
  #endregion Class BaseEditor

  #endregion Property Editors: Base Type








  /**************************************************************************************\
  *                                                                                      *
  *     CLASS ATTRIBUTES   -- can be used to use a class within the PropEditor           *
  *                                                                                      *
  \**************************************************************************************/

  #region Class ATTRIBUTES:  EditThisProperty
  //! this marker attribute should be used to mark all properties which 
  //! should be editable in autogenerated forms
  /*! 
      Example:
      
        [EditThisProperty]
        public int MyCounter {
          get {
            return this._myCounter;
          }
          set { 
            this._myCounter = value;
          }
        }
  */
  public class EditThisPropertyAttribute : Attribute {
    public EditThisPropertyAttribute() {
    }
  }
  #endregion Class ATTRIBUTES:  EditThisProperty





  #region Class ATTRIBUTES:  Label
  //! this attribute can be set to a property to get a user-friendly label in the
  //! generated GUI controls. Otherwise, property names are used
  /*! 
      Example:
      
        [Label("Car Height")]
        [EditThisProperty]
        public int CarHeight {
          get {
            return this._carHeight;
          }
          set { 
            this._carHeight = value;
          }
        }
  */
  public class LabelAttribute : System.Attribute {
    /// <summary>
    /// the label to use for this property
    /// </summary>
    private string label;
    public string Label {
      get {
        return this.label;
      }
      set {
        this.label = value;
      }
    }

    public LabelAttribute( string label ) {
      this.label = label;
    }

  }
  #endregion Class ATTRIBUTES:  Label





  #region Class ATTRIBUTES:  Editor
  //! this attribute can be set to a class declaration. it sets an editor
  //! to use when an object of this type is edited. The editor should be of 
  //! type IObjectEditor (which would make it a drop-in replacement for
  //! PropertyEditors)
  /*! 
      Example:
      
        [Editor("ellatra.PictureSlideShow.editorForms.ClipAreaEditor")]
        public class ClipArea : Area {
        
  */
  public class EditorAttribute : System.Attribute {
    /// <summary>
    /// the type name to create as editor for a given type
    /// </summary>
    private string editorTypeName;
    public string EditorTypeName {
      get {
        return this.editorTypeName;
      }
      set {
        this.editorTypeName = value;
      }
    }

    public EditorAttribute( string editorTypeName ) {
      this.editorTypeName = editorTypeName;
    }
  }

  #endregion Class ATTRIBUTES:  Editor






  #region Property Editors: TextBox editor
  /**************************************************************************************\
  *                                                                                      *
  *                      TextBoxPropertyEditor : BaseEditor                              *
  *                                                                                      *
  \**************************************************************************************/
  #region Property Editors: TextBox editor

  public class TextBoxPropertyEditor : BaseEditor, IPropertyEditor {

    public TextBoxPropertyEditor( Type type ) {
      this.Type = type;
    }





    #region 'derived' Functions
    public Control CreateEditor( 
      PropertyEditors pe, string propertyName, string propertyLabel,
      Type propType, Object obj, Object value,
      Control parent, int top, out int height ) {

      // create label
      Label l = new Label();
      l.Text = propertyLabel;
      l.Top = top;
      l.Left = 1;
      l.Width = 100;
      parent.Controls.Add( l );

      // create textBox
      TextBox tb = new TextBox();
      // A null value shows as an empty box.
      if( value == null ) {
        tb.Text = "";
      } else {
        tb.Text = value.ToString();
      }
      tb.Top = top;
      tb.Left = l.Width + l.Left + 1;
      parent.Controls.Add( tb );

      int labelSizeOnScreen = BaseEditor.MeasureStringHeight( parent, propertyLabel, l.Font );
      // Rows are at least 20 units tall; the label takes the measured text height.
      height = Math.Max( 20, labelSizeOnScreen );
      l.Height = labelSizeOnScreen;

      return tb;
    }


    public object GetValueFromEditor( Control editor, string propertyName, object obj, out bool OK ) {
      TextBox tb = (TextBox)editor;

      object newValue = null;
      try {
        // Converts with the current culture. An empty box for int or double throws and is
        // reported; for string it yields an empty string.
        newValue = Convert.ChangeType( tb.Text, this.Type, null );
      } catch {
        MessageBox.Show( "Cannot convert " + tb.Text + " to type "+this.Type.Name );
        // OK false makes EditObject stop writing and show the dialog again.
        OK = false;
        return null;
      }
      OK = true;

      return newValue;
    }


    public bool SupportsInherited() {
      return false;
    }

    public bool RequiresKeyboardInput() {
      return true;
    }
    
    #endregion 'derived' Functions

  }
  
  #endregion Property Editors: TextBox editor
  
  #endregion Property Editors: TextBox editor








  #region Property Editors: ListEditor editor
  /**************************************************************************************\
  *                                                                                      *
  *                        ListEditor : BaseEditor                                       *
  *                                                                                      *
  \**************************************************************************************/
  #region Property Editors: ListEditor editor
  public class ListEditor : BaseEditor, IPropertyEditor {

    private IList list;
    private IList labelList;
    private bool  supportInherited;

    /// <summary>
    /// The list of objects this ListEditor sets as choices
    /// </summary>
    public IList List {
      get {
        return this.list;
      }
      set {
        this.list = value;
      }
    }

    /// <summary>
    /// a list of labels (wich need to be in sync with List) of objects to be
    /// displayed in the combobox
    /// </summary>
    public IList LabelList {
      get {
        return this.labelList;
      }
      set {
        this.labelList = value;
      }
    }

    #region DOCUMENTATION
    /**************************************************************************************\
    *                               DOCUMENTATION                                          *
    \**************************************************************************************/

    /*

    ----- returning objects of inherited classes --------------------

    1) in the base class, run the following code in static init:

      static ClipArea() {
        PropertyEditors.TypeTree.AddType( typeof(ClipArea), typeof(VoidArea) );
        PropertyEditors.TypeTree.AddType( typeof(ClipArea), typeof(RectangleLeftArea) );
      }

      PropertyEditors.TypeTree.AddType gets the base class typeof the most parent type, plus the type of the class to add

    2) in the base class (for class List or Array), set

      SupportInherited = true
 


  */
    #endregion
    #region bool SupportInherited
    public bool SupportInherited {
      get {
        return this.supportInherited;
      }
      set {
        this.supportInherited = value;
      }
    }
    #endregion bool SupportInherited

    #region Constructor
    /// <summary>
    /// With no separate labels, the combo shows each item's own ToString.
    /// </summary>
    public ListEditor( Type type, IList list, bool supportInherited ) : this( type, list, list, supportInherited ) {}

    public ListEditor( Type type, IList list, IList labelList, bool supportInherited ) {
      this.Type = type;
      this.list = list;
      this.labelList = labelList;
      this.SupportInherited = supportInherited;
    }
    #endregion Constructor




    #region 'derived' Functions
    public Control CreateEditor( 
      PropertyEditors pe, string propertyName, string propertyLabel,
      Type propType, Object obj, Object value,
      Control parent, int top, out int height ) {

      // List and LabelList must be parallel: label i names list item i.
      Trace.Assert( this.list.Count == this.labelList.Count );

      // create label
      Label l = new Label();
      l.Text = propertyLabel;
      l.Top = top;
      l.Left = 1;
      l.Width = 100;
      parent.Controls.Add( l );

      // create combobox; its Tag holds the offered choices, in the order of its items
      ComboBox cb = new ComboBox();
      ArrayList offered = new ArrayList();
      cb.BeginUpdate();
      for( int i = 0; i < this.list.Count; i++ ) {
        Object o = this.list[i];

        // Only choices whose runtime type fits the property type are offered.
        if( propType.IsAssignableFrom( o.GetType() ) ) {
          cb.Items.Add( this.labelList[i] );
          offered.Add( o );
        }
      }
      cb.EndUpdate();
      cb.Tag = offered;
      // IndexOf uses Equals, so a boxed enum value matches its constant. A value not in the list
      // leaves nothing selected.
      cb.SelectedIndex = offered.IndexOf( value );
      cb.Top = top;
      cb.Left = l.Width + l.Left + 1;
      parent.Controls.Add( cb );

      int labelSizeOnScreen = BaseEditor.MeasureStringHeight( parent, propertyLabel, l.Font );
      height = Math.Max( 20, labelSizeOnScreen );
      l.Height = labelSizeOnScreen;

      return cb;
    }


    public object GetValueFromEditor( Control editor, string propertyName, object obj, out bool OK ) {
      ComboBox cb = (ComboBox)editor;

      object newValue = null;
      // No selection yields null.
      if( cb.SelectedIndex != -1 ) {
        newValue = ((IList)cb.Tag)[cb.SelectedIndex];
      }
      OK = true;

      return newValue;
    }


    public bool SupportsInherited() {
      return supportInherited;
    }

    public bool RequiresKeyboardInput() {
      return false;
    }
    
    #endregion 'derived' Functions

  }
  #endregion Property Editors: ListEditor editor
  
  #endregion Property Editors: ListEditor editor








  #region Property Editors: Enum editor
  /**************************************************************************************\
  *                                                                                      *
  *                       EnumEditor : ListEditor                                        *
  *                                                                                      *
  \**************************************************************************************/
  #region Property Editors: Enum editor
  
  public class EnumEditor : ListEditor {


    /// <summary>
    /// The base constructor gets null lists; they are filled below.
    /// </summary>
    public EnumEditor( Type type ) : base( type, null, false ) {
      Trace.Assert( type.IsEnum, "EnumEditor can only edit enumeration types" );

      ArrayList newList = new ArrayList();
      ArrayList labelList = new ArrayList();
      System.Reflection.FieldInfo[] fis = type.GetFields();
      // Besides the constants, GetFields on an enum returns the instance field that holds the
      // value, hence the literal filter.
      foreach( System.Reflection.FieldInfo fi in fis ) {

        // only list actual enum constants
        if( !fi.IsLiteral ) continue;

        // A LabelAttribute on an enum constant replaces its name in the list.
        string label = fi.Name;
        LabelAttribute la = (LabelAttribute)System.Attribute.GetCustomAttribute( fi, typeof(LabelAttribute) );
        if( la != null ) {
          label = la.Label;
        }
        newList.Add( fi.GetValue( null ) );
        labelList.Add( label );
      }
      this.List = newList;
      this.LabelList = labelList;
    }
  
  }
  #endregion Property Editors: Enum editor
  #endregion Property Editors: Enum editor








  #region Property Editors: Bool editor
  /**************************************************************************************\
  *                                                                                      *
  *                      BoolEditor : BaseEditor                                         *
  *                                                                                      *
  \**************************************************************************************/
  #region Property Editors: Bool editor

  /// <summary>
  /// Summary description for BoolEditor.
  /// </summary>
  public class CheckBoxEditor : BaseEditor, IPropertyEditor {

    #region CheckBoxEditor()
    public CheckBoxEditor() {
      this.Type = typeof(bool);
    }
    #endregion CheckBoxEditor()




    #region 'derived' Functions
    public Control CreateEditor( 
      PropertyEditors pe, string propertyName, string propertyLabel,
      Type propType, Object obj, Object value,
      Control parent, int top, out int height ) {

      // create checkbox
      CheckBox cb = new CheckBox();
      // The box spans 1 to 21 and the label starts at 21.
      cb.Top = top;
      cb.Left = 1;
      cb.Width = 20;
      // The value must be a non-null bool; the cast unboxes it.
      cb.Checked = (bool)value;
      parent.Controls.Add( cb );

      // create label
      Label l = new Label();
      l.Text = propertyLabel;
      l.Top = top;
      l.Left = 21;
      l.Width = 200;
      parent.Controls.Add( l );

      int labelSizeOnScreen = BaseEditor.MeasureStringHeight( parent, propertyLabel, l.Font );
      height = Math.Max( 20, labelSizeOnScreen );
      l.Height = labelSizeOnScreen;

      return cb;
    }


    public object GetValueFromEditor( Control editor, string propertyName, object obj, out bool OK ) {
      CheckBox cb = (CheckBox)editor;

      OK = true;
      return cb.Checked;
    }


    public bool SupportsInherited() {
      return false;
    }

    public bool RequiresKeyboardInput() {
      return false;
    }

    #endregion 'derived' Functions

  }
  
  #endregion Property Editors: Bool editor
  #endregion Property Editors: Bool editor








  #region Property Editors: Control embedder
  /**************************************************************************************\
  *                                                                                      *
  *                      Control embedder : BaseEditor                                   *
  *                                                                                      *
  \**************************************************************************************/
  #region Property Editors: Control embedder

  public class ObjectPropEditor : BaseEditor, IPropertyEditor {



    #region 'derived' Functions
    public System.Windows.Forms.Control CreateEditor( 
        PropertyEditors pe, string propertyName, string propertyLabel,
        Type propType, Object obj, Object value,
        Control parent, int top, out int height ) {

      ObjectEditor ce = new ObjectEditor( pe, propertyName, propertyLabel, propType, obj, value );
      ce.Top = top;

      parent.Controls.Add( ce );
      // The row height is whatever the embedded editor sized itself to.
      height = ce.Height;
      return ce;
    }
    
    
    public object GetValueFromEditor( 
        System.Windows.Forms.Control editor, string propertyName, object obj, out bool OK ) {
      OK = true;
      return ((ObjectEditor)editor).value;
    }


    /// <summary>
    /// When registered under a base type, this editor also serves every derived property type.
    /// </summary>
    public bool SupportsInherited() {
      return true;
    }

    public bool RequiresKeyboardInput() {
      return false;
    }
    
    #endregion 'derived' Functions

  }
  
  #endregion Property Editors: Control embedder
  #endregion Property Editors: Control embedder








  #region Property Editors: NestedButton Control
  /**************************************************************************************\
  *                                                                                      *
  *                           NestedButton : Button                                        *
  *                                                                                      *
  \**************************************************************************************/
  public class NestedButton : Button {
    private PropertyEditors propertyEditors;
    private object nestedObject;

    public PropertyEditors PropertyEditors {
      get {
        return this.propertyEditors;
      }
      set {
        this.propertyEditors = value;
      }
    }

    public object NestedObject {
      get {
        return this.nestedObject;
      }
      set {
        this.nestedObject = value;
      }
    }

    public NestedButton() { }

    protected override void OnClick( EventArgs e ) {
      // if nested object is a list...
      if( this.nestedObject is IList ) {
        Type objType = this.nestedObject.GetType();
        // A generic list or an array names its element type, so List<T> and T[] edit T items;
        // other lists edit objects.
        Type listType = objType.GetInterface( "IList`1" );
        Type elementType = listType == null ? typeof(object) : listType.GetGenericArguments()[0];
        this.propertyEditors.EditList( (IList)this.nestedObject, elementType );

      // ...or an object
      } else if( this.nestedObject != null ) {
        this.propertyEditors.EditObject( this.nestedObject );
      }
    }
  }
  
  #endregion Property Editors: NestedButton Control






  #region Property Editors: TypeTreeNode
  /**************************************************************************************\
  *                                                                                      *
  *                           TypeTreeNode                                               *
  *                                                                                      *
  \**************************************************************************************/
  public class TypeTreeNode {
    public Type Type;                 // the type of this node
    public List<TypeTreeNode> SubTypes = new List<TypeTreeNode>();
                                      // all sub-types of this node

    public bool CanBeInstantiated {
      get {
        // Interfaces and abstract classes are left out of the Add menu, but their subtypes are
        // still visited.
        return this.Type.IsClass && !this.Type.IsAbstract;
      }
    }

    /// <summary>
    /// Depth-first with the parent before its children, so menu order follows the tree.
    /// </summary>
    public void AddSubTypes( IList list ) {
      if( this.CanBeInstantiated ) {
        list.Add( this.Type );
      }

      foreach( TypeTreeNode ttd in this.SubTypes ) {
        ttd.AddSubTypes( list );
      }
    }
  }
  
  #endregion Property Editors: TypeTreeNode






  #region Property Editors: TypeTree
  /**************************************************************************************\
  *                                                                                      *
  *                       TypeTree                                                       *
  *                                                                                      *
  *                                                                                      *
  \**************************************************************************************/
  public class TypeTree {
    private Dictionary<Type, TypeTreeNode> list = new Dictionary<Type, TypeTreeNode>(); 
                                  // all nodes, indexed by type

    public Dictionary<Type, TypeTreeNode> List {
      get {
        return this.list;
      }
    }

    /// <summary>
    /// Shared by all PropertyEditors instances, so registrations apply process-wide.
    /// </summary>
    public static TypeTree theTree = new TypeTree();  // all trees are managed by this static tree object

    public TypeTreeNode AddType( Type mostParentType, Type type ) {
      TypeTreeNode tn;
      // A type already in the tree returns its existing node, so registering it again never adds a
      // duplicate child.
      if( this.list.TryGetValue( type, out tn ) ) {
        return tn;
      }

      tn = new TypeTreeNode();
      tn.Type = type;
      this.list.Add( type, tn );

      // The root is registered with no parent. A class walks up BaseType, adding each missing
      // ancestor until it reaches mostParentType, so mostParentType must lie on the type's base
      // chain. An interface root takes the type directly as a child. Example: AddType(A, C) with C
      // : B : A creates nodes C, B and A and links A to B to C.
      if( mostParentType != type ) {
        TypeTreeNode newParent;
        if( mostParentType.IsInterface ) {
          newParent = AddType( mostParentType, mostParentType );
        } else {
          newParent = AddType( mostParentType, type.BaseType );
        }
        newParent.SubTypes.Add( tn );
      }

      return tn;
    }

    public List<Type> GetDerivedTypes( Type type ) {
      List<Type> types = new List<Type>();

      TypeTreeNode tn;
      if( !this.list.TryGetValue( type, out tn ) ) {
        // An unregistered type offers just itself.
        types.Add( type );
      } else {
        tn.AddSubTypes( types );
      }

      return types;
    }

  }
  #endregion Property Editors: TypeTree








  #region Property Editors: PropertyEditors Class
  /**************************************************************************************\
  *                                                                                      *
  *                       PropertyEditors                                                *
  *                                                                                      *
  *  PropertyEditors is the main class of the interface.                                 *
  *                                                                                      *
  \**************************************************************************************/
  public class PropertyEditors {
    private Dictionary<Type, IPropertyEditor> mappings = new Dictionary<Type, IPropertyEditor>();
                                  // those property editors that are registered to edit a given type
    private bool editOnlyMarkedAsEditable;
                                  // if true, only such properties that have the 
                                  // EditThisProperty attribute are noted for generation

    public Dictionary<Type, IPropertyEditor> Mappings {
      get {
        return this.mappings;
      }
    }

    #region EditOnlyMarkedAsEditable
    public bool EditOnlyMarkedAsEditable {
      get {
        return this.editOnlyMarkedAsEditable;
      }
      set {
        this.editOnlyMarkedAsEditable = value;
      }
    }
    #endregion EditOnlyMarkedAsEditable

    #region PropertyEditors()
    public PropertyEditors() {
      // Exact-type mappings; none of these editors supports inherited types.
      this.mappings.Add( typeof(int), new TextBoxPropertyEditor(typeof(int)) );
      this.mappings.Add( typeof(string), new TextBoxPropertyEditor(typeof(string)) );
      this.mappings.Add( typeof(double), new TextBoxPropertyEditor(typeof(double)) );

      this.mappings.Add( typeof(bool), new CheckBoxEditor() );
    }
    #endregion PropertyEditors()


    /**************************************************************************************\
    * PUBLIC                                    PUBLIC                                     *
    \**************************************************************************************/

    #region EditList
    public bool EditList( IList list, Type type ) {
      // The list is edited in place. Add offers every instantiable registered subtype.
      List<Type> types = TypeTree.theTree.GetDerivedTypes( type );
      Props l = new Props( list, types.ToArray(), this );
      l.ShowDialog();
      l.Dispose();

      return true;
    }
    #endregion EditList


    #region EditObject
    private Stack<Form> forms = new Stack<Form>();    // history of opened forms (needed to move the 
                                                      // panel that displays InputPanel, which is tied to a 'Form')


    #region Editor-Struct
    //! this private helper class can hold together all the info that is needed for
    //! generated editors to push items back into the object
    private class Editor {
      public IPropertyEditor PropertyEditor;
      public string PropertyName;
      public Control Control;
      public PropertyInfo PropertyInfo;


      public Editor( IPropertyEditor PropertyEditor, string PropertyName, Control Control, PropertyInfo PropertyInfo ) {
        this.PropertyEditor = PropertyEditor;
        this.PropertyName = PropertyName;
        this.Control = Control;
        this.PropertyInfo = PropertyInfo;
      }
    }
    #endregion Editor-Struct

    /// <summary>
    /// Builds a modal form from obj's editable properties and writes the values back when it
    /// closes. A type carrying EditorAttribute is handed to that editor instead. Always returns
    /// true.
    /// </summary>
    public bool EditObject( Object obj ) {
      Type type = obj.GetType();

      // check if the object has an attribute that tells us to use a custom editor
      EditorAttribute edattr = 
        (EditorAttribute)System.Attribute.GetCustomAttribute( type, typeof(EditorAttribute) );
      if( edattr != null ) {
        // Type.GetType needs an assembly-qualified name unless the type is in the calling assembly
        // or mscorlib.
        Type editorType = Type.GetType( edattr.EditorTypeName );
        if( editorType == null ) {
          MessageBox.Show(
            "Cannot find editor type '" + edattr.EditorTypeName + "' which is set for type " + type.FullName
          );
          // Each failure is reported and the object is left unedited, still returning true.
          return true;
        }
        ConstructorInfo ci = editorType.GetConstructor( new Type[]{} );
        object editorObject = ci.Invoke( null );
        if( !( editorObject is IObjectEditor ) ) {
          MessageBox.Show( 
            "Editor does not support IObjectEditor! Editor type is '" + edattr.EditorTypeName + "', it is set for type " + type.FullName 
          );
          return true;
        }
        
        IObjectEditor oe = (IObjectEditor)editorObject;
        // The custom editor fully replaces the generated form.
        oe.EditThisObject( obj, this );

        return true;
      }



      Form f = new Form();
      // The form is pushed before it is built so InputPanel_EnabledChanged, which peeks the stack,
      // finds it. It is popped only after Dispose.
      this.forms.Push( f );

      Panel p = new Panel();
      f.SuspendLayout();
      f.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
      f.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      f.Width = 240;
      p.AutoScroll = true;
      p.Dock = DockStyle.Fill;
      bool needInputPanel = false;

      f.Menu = new MainMenu();

      List<Editor> editors = new List<Editor>();
      int top = 1;
      PropertyInfo[] pis = type.GetProperties();
      foreach( PropertyInfo pi in pis ) {
        // consider only properties:
        //  1) that have an attribute of EditThisAttribute, if that is the setting
        //  2) that have both, a get and a set clause
        //  3) where an entry in mappings/derived class entry is found
        if( this.editOnlyMarkedAsEditable ) {
          EditThisPropertyAttribute etpa = 
            (EditThisPropertyAttribute)System.Attribute.GetCustomAttribute( pi, typeof(EditThisPropertyAttribute) );
          if( etpa == null ) {
            continue;
          }
        }

        // handle nested objects
        SerializeAsNestedAttribute nestedAttr = 
          (SerializeAsNestedAttribute)System.Attribute.GetCustomAttribute( pi, typeof(SerializeAsNestedAttribute) );
        // Nested properties skip the read/write check because only their current value is read,
        // and the button edits that object in place. They are not added to editors, so nothing is
        // written back for them.
        if( nestedAttr != null ) {
          NestedButton nb = new NestedButton();
          nb.Top = top;
          nb.Width = 200; 
          // Uses the property name; LabelAttribute is not applied to nested buttons.
          nb.Text = pi.Name;
          nb.PropertyEditors = this;
          nb.NestedObject = pi.GetValue( obj, null );
          p.Controls.Add( nb );
          top += nb.Height+2;


        // ignore read-only properties
        } else if( !pi.CanWrite || !pi.CanRead ) {
          // An assert fires only in marked-only mode, where a property without get or set was
          // explicitly marked.
          if( this.editOnlyMarkedAsEditable ) {
            Trace.Assert( false, "Property " +pi.Name+ " in class " +type.FullName+ " is marked as editable, but has no \"get\" or \"set\" clause. Maybe it should be marked with SerializeAsNestedAttribute?" );
          }
          continue;


          // serialize object members as object
        } else {
          Type propType = pi.PropertyType;

          IPropertyEditor pe;
          // check if it's an object member -> use ObjectPropEditor
          if( System.Attribute.GetCustomAttribute( pi, typeof(SerializeAsObjectAttribute) ) != null ) {
            // SerializeAsObject takes precedence over any mapping for the property type.
            pe = new ObjectPropEditor();

          // didn't have a serlialize object attribute, so
          // is it a property with a known IPropertyEditor? (if not, ignore it)
          } else if( !this.mappings.TryGetValue( propType, out pe ) ) {

            // check for sub-properties
            bool derivedPropertyFound = false;
            // When several inherited editors fit, the dictionary's enumeration order decides which
            // one is used; the first key assignable from the property type is taken.
            foreach( KeyValuePair<Type, IPropertyEditor> kvp in this.mappings ) {
              if( kvp.Value.SupportsInherited() && kvp.Key.IsAssignableFrom( propType ) ) {
                pe = kvp.Value;
                derivedPropertyFound = true;
                break;
              }
            }
            
            // still not found? if it is an enumeration class we can create the editor on-the-fly
            if( !derivedPropertyFound ) {
              if( propType.IsEnum ) {
                // Enums without a mapping get a new EnumEditor for each property.
                pe = new EnumEditor( propType );
              } else {
                // is it set as EditThisPropertyOnly?
                if( editOnlyMarkedAsEditable ) {
                  Trace.Assert( false, "Property " +pi.Name+ " in class " +type.FullName+ " is marked as editable, but its type has no property editor. Maybe it should be marked with SerializeAsObjectAttribute?" );
                }
                // Properties with no editor are skipped; in marked-only mode an assert fires
                // first.
                continue;
              }
            }
          }



          // get label
          string propertyLabel = pi.Name;
          LabelAttribute labelAttr = 
            (LabelAttribute)System.Attribute.GetCustomAttribute( pi, typeof(LabelAttribute) );
          if( labelAttr != null ) {
            propertyLabel = labelAttr.Label;
          }

          // add new controls as requested by client gui object
          int height;
          Control newControl =
            pe.CreateEditor( this, pi.Name, propertyLabel, propType, obj, pi.GetValue( obj, null ), p, top, out height );

          // do we need an input pane?
          needInputPanel = needInputPanel || pe.RequiresKeyboardInput();

          editors.Add( new Editor( pe, pi.Name, newControl, pi ) );

          // Rows are spaced 2 units apart.
          top += height+2;
        }
      }



      #region UI INITIALIZATION CODE
      //! keyboard interface needed for textboxes
      Microsoft.WindowsCE.Forms.InputPanel _inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
      // The resize handler reaches the InputPanel through the form's Tag.
      f.Tag = _inputPanel;
      _inputPanel.EnabledChanged += new EventHandler( this.InputPanel_EnabledChanged );
      f.Controls.Add( p );


      f.ResumeLayout(false);
      #endregion UI INITIALIZATION CODE



      // Loops until every editor delivers a value and validation passes. If an editor reports
      // failure, or FinalizeAndValidate returns false, accepted stays false and the same form is shown
      // again with the user's entries intact. Properties set before a failing editor stay written
      // on obj.
      bool accepted = false;
      while( !accepted ) {
        f.ShowDialog();
        accepted = true;
        foreach( Editor editor in editors ) {
          Object newValue = editor.PropertyEditor.GetValueFromEditor( editor.Control, editor.PropertyName, obj, out accepted );
          if( !accepted ) break;

          editor.PropertyInfo.SetValue( obj, newValue, null );
        }

        if( accepted && obj is IFinalizeAndValidate ) {
          accepted = ((IFinalizeAndValidate)obj).FinalizeAndValidate();
        }
      }

      // The form stays alive through the loop so a re-shown dialog keeps its entries; it is
      // disposed only once the values are accepted.
      f.Dispose();
      f = null;
      this.forms.Pop();

      // Removing a freshly created delegate works because delegates compare equal by target and
      // method.
      _inputPanel.EnabledChanged -= new EventHandler( this.InputPanel_EnabledChanged );
      _inputPanel.Dispose();
      _inputPanel = null;

      return true;
    }
    #endregion EditObject

    #region InputPanel_EnabledChanged
    // resize the form when InputPanel is needed
    private void InputPanel_EnabledChanged( Object sender, EventArgs e ) {
      // Nested EditObject calls push their own forms, so this shared handler resizes only the
      // innermost open dialog.
      Form thisForm = this.forms.Peek();

      if( ((Microsoft.WindowsCE.Forms.InputPanel)thisForm.Tag).Enabled == true ) {
        // Controls[0] is the scrolling panel, the only control added to the form. Undocking it and
        // cutting its height by the input panel's height keeps the lower fields reachable by
        // scrolling above the keyboard.
        thisForm.Controls[0].Dock = DockStyle.None;
        thisForm.Controls[0].Height = thisForm.ClientSize.Height - ((Microsoft.WindowsCE.Forms.InputPanel)thisForm.Tag).Bounds.Height;
      } else {
        thisForm.Controls[0].Dock = DockStyle.Fill;
      }
    }
    #endregion InputPanel_EnabledChanged
  }
  #endregion Property Editors: PropertyEditors Class





}
