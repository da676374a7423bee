using UnityEngine;

/// <summary>
/// A screen shown by MenuManager: MyStart runs once before it is first shown, MyEnable each time it
/// is shown and MyUpdate every frame while it is the shown menu.
/// </summary>
public abstract class Menu : MonoBehaviour {

	public virtual void MyStart(){
	}

	public virtual void MyEnable(){
	}

	public virtual void MyUpdate(){
	}
}
