using System;

// The windows the window manager was given.
public partial class kWindowManager {
	public kWindow[] windows = new kWindow[0];

	public virtual void AddWindow(kWindow window) {
		Array.Resize(ref windows, windows.Length + 1);
		windows[windows.Length - 1] = window;
	}
}
