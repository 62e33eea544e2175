// Stand-in for the 2D Toolkit UI plug-in: text meshes, text inputs and toggle buttons as plain
// MonoBehaviours with the members the game calls; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class tk2dTextMesh : MonoBehaviour {
	public string text = "";

	// With no mesh to rebuild, the text stands as set.
	public void Commit () {
	}
}

public class tk2dUITextInput : MonoBehaviour {
	public string Text { get; set; } = "";
}

public class tk2dUIItem : MonoBehaviour {
}

public class tk2dUILayout : MonoBehaviour {
}

public class tk2dUIScrollableArea : MonoBehaviour {
}

public class tk2dUIToggleButton : MonoBehaviour {
}

public class tk2dUIToggleControl : tk2dUIToggleButton {
	public tk2dTextMesh descriptionTextMesh;
}

public class tk2dUIToggleButtonGroup : MonoBehaviour {
	public int SelectedIndex { get; set; }
}

public class tk2dSpriteCollectionData : MonoBehaviour {
}
