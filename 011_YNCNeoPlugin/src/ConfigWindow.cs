/*
 * Defines an empty Windows Forms window, 486 by 256 client pixels with font-based scaling, whose
 * Dispose also releases its component container when one is present.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace YNC_NeoPlugin;

public class ConfigWindow : Form
{
    private IContainer components;

    public ConfigWindow()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        // 
        // ConfigWindow
        // 
        AutoScaleDimensions = new SizeF(6F, 12F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(486, 256);
        Name = "ConfigWindow";
        Text = "ConfigWindow";
        ResumeLayout(false);
    }
}
