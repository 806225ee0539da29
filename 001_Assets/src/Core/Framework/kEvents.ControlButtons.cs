// The control button click event: the clicked button and the one that was current.
public partial class kEvents {
	public virtual void DoControlButtonClick(ControlButtonStruct button, ControlButtonStruct lastButton) {
		Send("OnControlButtonClick", new object[] { button, lastButton });
	}
}
