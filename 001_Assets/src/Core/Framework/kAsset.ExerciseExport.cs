// A click on a label raises the label click event of its kind.
public partial class kAsset {
	public virtual void OnMouseUpAsButton() {
		if (this is kText2D) k.events.DoText2DClick(this);
		else if (this is kText3D) k.events.DoText3DClick(this);
	}
}
