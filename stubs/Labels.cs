// Stand-ins for TextMesh Pro's text label and NGUI's texture widget, which can't be had here: plain
// holders of what the scripts set on them.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text;
	}
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}
