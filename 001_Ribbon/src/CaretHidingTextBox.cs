internal sealed class CaretHidingTextBox : System.Windows.Forms.RichTextBox {
    public CaretHidingTextBox() {
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseButton);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseButton);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMoved);
        this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnMouseWheelMoved);
        this.Invalidated += new System.Windows.Forms.InvalidateEventHandler(this.OnInvalidatedArea);
        this.VScroll += new System.EventHandler(this.OnVerticalScroll);

        this.ReadOnly = true;
        this.TabStop = false;
        HideCaret(this.Handle);
    }

    private void OnVerticalScroll(object sender, System.EventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    private void OnInvalidatedArea(object sender, System.Windows.Forms.InvalidateEventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    private void OnMouseWheelMoved(object sender, System.Windows.Forms.MouseEventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    private void OnMouseMoved(object sender, System.Windows.Forms.MouseEventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    protected override void OnGotFocus(System.EventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    protected override void OnEnter(System.EventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    public bool IsCaretHidden() {
        return true;
    }

    public void SetCaretHidden(bool value) {
    }

    public bool IsSelectionDragEnabled() {
        return false;
    }

    public void SetSelectionDragEnabled(bool value) {
    }

    private void OnMouseButton(object sender, System.Windows.Forms.MouseEventArgs e) {
        CaretHidingTextBox.HideCaret(this.Handle);
    }

    [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "HideCaret")]
    private static extern int HideCaret(System.IntPtr hWnd);
}
