using UnityEngine;

// The links service (k.links): whether the related-links show.
public partial class kLinks : MonoBehaviour
{
    public bool visible = true;

    public virtual bool GetVisible()
    {
        return visible;
    }
}
