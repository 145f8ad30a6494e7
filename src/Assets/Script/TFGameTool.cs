using UnityEngine;

/// <summary>
/// TF game tool.
/// 游戏杂物糅合类
/// </summary>
public class TFGameTool:MonoBehaviour {
	
	/// <summary>
	/// Loads the deputy prefab.
	/// </summary>
	/// <returns>
	/// The deputy prefab.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	public static GameObject LoadDeputyPrefab(string name){
		GameObject go=Resources.Load("Deputy/"+name) as GameObject;
		if(null==go){
			Debug.Log("this weapon name of "+name+" is not find");
			return null;
		}
		return go;
	}

	/// <summary>
	/// Load the Tower Weapon.
	/// </summary>
	/// <param name="name">塔防兵器名称.</param>
	public static GameObject LoadTowerWeapon(string name){
		GameObject go=Resources.Load("TowerWeapon/"+name) as GameObject;
		if(null==go){
			Debug.Log("this Tower name of "+name+" is not find");
			return null;
		}
		return go;
	}

	/// <summary>
	/// Loads the UI object.
	/// </summary>
	/// <returns>
	/// The UI object.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	public static GameObject LoadUIObject(string name){
		GameObject go=Resources.Load("UI/"+name) as GameObject;
		if(null==go){
			Debug.LogWarning("this prefab name of "+name+" is not find");
			return null;
		}
		return go;
	}
	
	/// <summary>
	/// Loads the PK object.
	/// </summary>
	/// <returns>
	/// The PK object.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	public static GameObject LoadPKObject(string name){
		GameObject go=Resources.Load("PK/"+name) as GameObject;
		if(null==go){
			Debug.LogWarning("this prefab name of "+name+" is not find");
			return null;
		}
		return go;
	}
	
	/// <summary>
	/// Loads the guide object.
	/// </summary>
	/// <returns>
	/// The guide object.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	public static GameObject LoadGuideObject(string name){
		GameObject go=Resources.Load("Guide/"+name) as GameObject;
		if(null==go){
			Debug.LogWarning("this prefab name of "+name+" is not find");
			return null;
		}
		return go;
	}

	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=TFGameManager.instance.UIRoot;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=Vector3.zero;
		return go;
	}
	
	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='pos'>
	/// Position.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,Vector3 pos){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=TFGameManager.instance.UIRoot;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=pos;
		return go;
	}
	
	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='parent'>
	/// Parent.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,Transform parent){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=parent;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=Vector3.zero;
		return go;
	}

	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='scale'>
	/// Scale.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,float scale){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=TFGameManager.instance.UIRoot;
		go.transform.localScale=new Vector3(scale,scale,1);
		go.transform.localPosition=Vector3.zero;
		return go;
	}
	
	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='parent'>
	/// Parent.
	/// </param>
	/// <param name='scale'>
	/// Scale.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,Transform parent,float scale){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=parent;
		go.transform.localScale=new Vector3(scale,scale,1);
		go.transform.localPosition=Vector3.zero;
		return go;
	}
	
	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='parent'>
	/// Parent.
	/// </param>
	/// <param name='postion'>
	/// Postion.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,Transform parent,Vector3 postion){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=parent;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=postion;
		return go;
	}

	/// <summary>
	/// Instantiates the U I object.
	/// </summary>
	/// <returns>
	/// The U I object.
	/// </returns>
	/// <param name='target'>
	/// Target.
	/// </param>
	/// <param name='parent'>
	/// Parent.
	/// </param>
	/// <param name='postion'>
	/// Postion.
	/// </param>
	/// <param name='scale'>
	/// Scale.
	/// </param>
	public static GameObject InstantiateUIObject(GameObject target,Transform parent,Vector3 postion,float scale){
		GameObject go=Instantiate(target) as GameObject;
		go.name=target.name;
		go.transform.parent=parent;
		go.transform.localScale=new Vector3(scale,scale,1);
		go.transform.localPosition=postion;
		return go;
	}
}
