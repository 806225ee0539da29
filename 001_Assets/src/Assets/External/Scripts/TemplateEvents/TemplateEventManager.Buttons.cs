// The template events of the control buttons, by their ids.
public partial class TemplateEventManager {
	public TemplateEvent[] buttons = new TemplateEvent[0];

	public virtual int GetButtonIndexByName(string id) {
		for (int i = 0; i < buttons.Length; i++) if (buttons[i] != null && kUtils.StringsEqual(buttons[i].id, id)) return i;
		return -1;
	}

	public virtual TemplateEvent GetButtonByName(string id) {
		int index = GetButtonIndexByName(id);
		return index < 0 ? null : buttons[index];
	}
}
