/*
 * A property-editor row that lets the user pick the runtime type of an object-valued property and
 * then edit that object. The constructor fills the combo box with a Null entry followed by each
 * type TypeTree reports as derived from the property type, and selects the entry that matches the
 * current value. When the button is clicked, a changed selection replaces value with null or a new
 * instance of the chosen type, and any non-null value is passed to the PropertyEditors instance
 * for editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace SolriLia.CommonLibrary
{
    public class ObjectEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shown as the first combo item and stored in currentType as the marker for a null value;
        /// the click handler compares it by reference, which matches because both uses come from
        /// this one constant.
        /// </summary>
        private const string NullString = "Null";


        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Button button1;

        private System.Type propType;
        /// <summary>
        /// Holds either NullString or the Type of value; the click handler compares it with the
        /// selected item to tell whether the type was changed.
        /// </summary>
        private object currentType;
        private object obj;
        public object value;
        PropertyEditors pe;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();

            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.Text = "label1";

            this.comboBox1.Location = new System.Drawing.Point(81, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(186, 23);
            this.comboBox1.TabIndex = 1;

            this.button1.Location = new System.Drawing.Point(273, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(23, 20);
            this.button1.TabIndex = 2;
            this.button1.Text = "...";
            this.button1.Click += new System.EventHandler(this.button1_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

            this.Controls.Add(this.button1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label1);
            this.Name = "ObjectEditor";
            this.Size = new System.Drawing.Size(301, 28);
            this.ResumeLayout(false);

        }

        #endregion

        public ObjectEditor(PropertyEditors pe, string propertyName, string propertyLabel, System.Type propType, object obj, object value)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            label1.Text = propertyLabel;

            this.propType = propType;
            
            System.Collections.Generic.List<System.Type> allDerived = SolriLia.CommonLibrary.TypeTree.theTree.GetDerivedTypes(propType);

            comboBox1.Items.Add(NullString);

            foreach (System.Type t in allDerived)
            {
                comboBox1.Items.Add(t);
            }

            if (value == null)
            {
                this.comboBox1.SelectedIndex = 0;
                this.currentType = NullString;
            }
            else
            {
                // If the value's type is not among the derived types, IndexOf returns -1 and the
                // combo box shows no selection.
                this.comboBox1.SelectedIndex = this.comboBox1.Items.IndexOf(value.GetType());
                this.currentType = value.GetType();
            }

            this.obj = obj;
            this.value = value;
            this.pe = pe;
        }

        private void button1_Click(object sender, System.EventArgs e)
        {
            // if the type was changed - reset the value; with no type chosen the value stays
            if (comboBox1.SelectedItem != null && currentType != comboBox1.SelectedItem)
            {
                if (comboBox1.SelectedItem == (object)NullString)
                {
                    value = null;
                    currentType = NullString;
                }
                else
                {
                    System.Type t = (System.Type)comboBox1.SelectedItem;
                    // An empty type array asks for a public parameterless constructor.
                    System.Reflection.ConstructorInfo cinfo = t.GetConstructor(new System.Type[] { });

                    value = cinfo.Invoke(null);

                    currentType = this.value.GetType();
                }
            }

            // Choosing Null only clears value; the editor is opened only for an actual object.
            if (value != null)
            {
                pe.EditObject(value);
            }
        }
    }
}
