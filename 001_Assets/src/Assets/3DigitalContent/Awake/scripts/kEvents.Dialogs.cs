// The events of the dialogs: go to the 3D menu, open a related scene (at a start button), the related dialog closed.
public partial class kEvents {
	public virtual void DoExecuteMenu3D() {
		Send("OnExecuteMenu3D", null);
	}

	public virtual void DoExecuteRelated(RelatedStruct related) {
		DoExecuteRelated(related, string.Empty);
	}

	public virtual void DoExecuteRelated(RelatedStruct related, string startButton) {
		Send("OnExecuteRelated", new object[] { related, startButton ?? string.Empty });
	}

	public virtual void DoOpenRelatedDialogClosed(string relatedId) {
		Send("OnOpenRelatedDialogClosed", new object[] { relatedId });
	}
}
