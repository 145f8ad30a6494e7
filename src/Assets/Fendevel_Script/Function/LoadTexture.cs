/*
 * Caches textures in three lists (props, hero heads and hero cards) and applies them to NGUI
 * UITexture targets. Each lookup method first scans its list for a texture whose name equals the
 * id's decimal string, and applies that texture at once if found. Otherwise it asks TFLoadAssets
 * for the matching .assetbundle, caches the bundle's main asset if it is a Texture, and applies it
 * inside the load callback. GetInsatnce hands out one lazily created shared instance, so every
 * caller shares these caches until DestroyResource empties them.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadTexture {
  
	private List<Texture> propTexture_List;//元素图集
	private List<Texture> heroHeadTexture_List;//英雄头像

	private List<Texture> heroCardTexture_List;//英雄头像截取部分

	private static LoadTexture instance;//单例


	public LoadTexture()
	{
		propTexture_List=new List<Texture>();
		heroHeadTexture_List=new List<Texture>();
		heroCardTexture_List=new List<Texture>();
	}
	/// <summary>
	/// 实例
	/// </summary>
	/// <value>The get insatnce.</value>
	public static LoadTexture GetInsatnce
	{
		get{
			if(instance==null)
			{
				instance=new LoadTexture();
		}
			return instance;
	}
	}
	/// <summary>
	/// 根据id查找到元素图片
	/// </summary>
	/// <param name="texid">Texid.</param>
	/// <param name="target">Target.</param>
	public void FindBundleTexture(int texid,TextureType type,Transform target)
	{
		// Dispatches by texture kind. A type outside these three cases is ignored and leaves the
		// target unchanged.
		switch (type) {
		case TextureType.Prop:
			PropTextureBack(texid,target);		
			break;
		case TextureType.HeroHead:
			HeroHeadTextureBack(texid,target);	
			break;
		case TextureType.HeroCard:
			HeroCardTextureBack(texid,target);	
			break;
		default:
			break;
		}

	}

	public void AddPropTexture(Texture tex)
	{
		// Duplicates are detected by reference, so a different Texture object with the same name
		// is still added.
		if(!propTexture_List.Contains(tex))
		{
			propTexture_List.Add(tex);
		}

	}

	public void AddHeroHeadTexture(Texture tex)
	{
		if(!heroHeadTexture_List.Contains(tex))
		{
			heroHeadTexture_List.Add(tex);
		}
		
	}

	/// <summary>
	/// 是否被缓存
	/// </summary>
	/// <param name="itemID">Item I.</param>
	public bool IsBackLoadAsset(int itemID)
	{
		// Each cached name is parsed as an int, so a cached texture whose name is not an integer
		// string makes int.Parse throw. Only the head and prop caches are searched, so card
		// textures never count as cached here.
		for(int i=0; i<heroHeadTexture_List.Count; i++)
		{
			if(itemID==int.Parse(heroHeadTexture_List[i].name.ToString()))
			{
				return true;
			}
		}
		for(int i=0; i<propTexture_List.Count; i++)
		{
			if(itemID==int.Parse(propTexture_List[i].name.ToString()))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 得到道具图片实例并赋值与目标
	/// </summary>
	/// <param name="propid">Propid.</param>
	/// <param name="target">Target.</param>
	public void PropTextureBack(int propid,Transform target)
	{
		for(int i=0;i<propTexture_List.Count;i++)
		{
			// The cache key is the texture name: id 1023 matches a texture named "1023".
			if(propid.ToString()==propTexture_List[i].name)
			{			
				SetTexture(target,propTexture_List[i]);
				return;
			}
		}

		// On a miss, id 1023 loads Prop/1023.assetbundle. The texture is applied when GetAssetsSD
		// calls the callback, not by the time this method returns.
		string path="Prop/"+propid+".assetbundle";
		Texture tex=null;
		TFLoadAssets.instance.GetAssetsSD(path,www=>{
			         AssetBundle bun=www.assetBundle;
					 tex=bun.mainAsset as Texture;
			// A main asset that is not a Texture is not cached but is still passed on, so the
			// target's texture becomes null.
			if(tex!=null)
			{
			propTexture_List.Add(tex);	
			}
			SetTexture(target,tex);		
			// Unload(false) releases the bundle itself but keeps the assets already loaded from
			// it, so the cached texture stays usable.
			bun.Unload(false);	});
		
	}

	/// <summary>
	/// 得到头像图片
	/// </summary>
	/// <param name="headdid">Headdid.</param>
	/// <param name="target">Target.</param>
	public void HeroHeadTextureBack(int headdid,Transform target)
	{
		for(int i=0;i<heroHeadTexture_List.Count;i++)
		{
			if(headdid.ToString()==heroHeadTexture_List[i].name)
			{
				
				SetHeroHeadTexture(target,heroHeadTexture_List[i]);
				return;
			}
		}
		
		// Same flow as props, but the bundle comes from Hero/Head and is applied with the head
		// sizing rule.
		string path="Hero/Head/"+headdid+".assetbundle";
		Texture tex=null;
		
		TFLoadAssets.instance.GetAssetsSD(path,www=>{
			AssetBundle bun=www.assetBundle;
			tex=bun.mainAsset as Texture;
			if(tex!=null)
				heroHeadTexture_List.Add(tex);
			SetHeroHeadTexture(target,tex);
			bun.Unload(false);	});
		
		
	}

	public void HeroCardTextureBack(int cardid,Transform target)
	{
		for(int i=0;i<heroCardTexture_List.Count;i++)
		{
			if(cardid.ToString()==heroCardTexture_List[i].name)
			{			
				SetTexture(target,heroCardTexture_List[i]);
				return;
			}
		}
		
		// Same flow again, with bundles under Hero/Card and the plain pixel-perfect sizing.
		string path="Hero/Card/"+cardid+".assetbundle";
		Texture tex=null;
		TFLoadAssets.instance.GetAssetsSD(path,www=>{
			AssetBundle bun=www.assetBundle;
			tex=bun.mainAsset as Texture;
			if(tex!=null)
			{
				heroCardTexture_List.Add(tex);	
			}
			SetTexture(target,tex);		
			bun.Unload(false);	});
	}



	/// <summary>
	/// 返回的头像赋值到目标
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="tex">Tex.</param>
	public void SetHeroHeadTexture(Transform target,Texture tex)
	{


		// Unity makes a destroyed object compare equal to null, so a target removed before a load
		// finishes is skipped here.
		if(target==null)
		{
			return;
		}

		UITexture uit=target.GetComponent<UITexture>();

		if(!uit.gameObject.activeSelf)
		{
			uit.gameObject.SetActive(true);
		}

		uit.mainTexture =tex;


		// Requires the target to have a parent. A sibling named Background decides the size.
		Transform tar=target.parent.Find ("Background");

		//特殊情况图片大小被原预制体定义

		if(tar!=null)
		{
		UISprite uis=tar.GetComponent <UISprite>();



		// For example, a Background 76 high forces an 80x80 head, while one 120 high falls through
		// to MakePixelPerfect and takes the texture's native size.
		if(uis.height<90)
		{
		   uit.SetDimensions(80,80);
		   return;
         }
       }
		uit.MakePixelPerfect();
		
	}

	/// <summary>
	/// 返回的头像赋值到目标
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="tex">Tex.</param>
	public void SetTexture(Transform target,Texture tex)
	{
		if(target==null)
		{
			return;
		}
		
		UITexture uit=target.GetComponent<UITexture>();
		
		if(!uit.gameObject.activeSelf)
		{
			uit.gameObject.SetActive(true);
		}
		
		uit.mainTexture =tex;
		// MakePixelPerfect sizes the widget to the texture's native pixel size.
		uit.MakePixelPerfect();
		
	}
	 

	/// <summary>
	/// 返回的头像赋值到界面图片截取部分
	/// </summary>
	/// <param name="headdid">Headdid.</param>
	/// <param name="target">Target.</param>
	/// <param name="size">Size.</param>
	public void HeroHeadTextureSize(int headdid,Transform target,Vector2 size)
	{
		// Like HeroHeadTextureBack, but the widget gets the caller's size instead of the
		// Background rule.
		for(int i=0;i<heroHeadTexture_List.Count;i++)
		{
			if(headdid.ToString()==heroHeadTexture_List[i].name)
			{
				
				SetTextureSize(target,heroHeadTexture_List[i],size);
				return;
			}
		}
		
		string path="Hero/Head/"+headdid+".assetbundle";
		Texture tex=null;
		
		TFLoadAssets.instance.GetAssetsSD(path,www=>{
			AssetBundle bun=www.assetBundle;
			tex=bun.mainAsset as Texture;
			if(tex!=null)
				heroHeadTexture_List.Add(tex);
			SetTextureSize(target,tex,size);
			bun.Unload(false);	});
		
		
	}

	/// <summary>
	/// 返回的图片赋值到目标
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="tex">Tex.</param>
	/// <param name="size">Size.</param>
	public void SetTextureSize(Transform target,Texture tex,Vector2 size)
	{
		if(target==null)
		{
			return;
		}
		
		UITexture uit=target.GetComponent<UITexture>();
		
		if(!uit.gameObject.activeSelf)
		{
			uit.gameObject.SetActive(true);
		}

		uit.mainTexture =tex;
		// The size is truncated to int: (64.9, 64.2) gives 64x64.
		uit.SetDimensions((int)size.x,(int)size.y);

	}

	/// <summary>
	/// 查找道具图片并赋值到图片截取部分
	/// </summary>
	/// <param name="propid">Propid.</param>
	/// <param name="target">Target.</param>
	/// <param name="size">Size.</param>
	public void PropTextureSize(int propid,Transform target,Vector2 size)
	{
		
		for(int i=0;i<propTexture_List.Count;i++)
		{
			if(propid.ToString()==propTexture_List[i].name)
			{			
				SetTextureSize(target,propTexture_List[i],size);
				return;
			}
		}
		
		string path="Prop/"+propid+".assetbundle";
		Texture tex=null;
		TFLoadAssets.instance.GetAssetsSD(path,www=>{
			AssetBundle bun=www.assetBundle;
			tex=bun.mainAsset as Texture;
			if(tex!=null)
			{
				propTexture_List.Add(tex);	
			}
			SetTextureSize(target,tex,size);		
			bun.Unload(false);	});
	}

	/// <summary>
	/// 销毁所有纹理
	/// </summary>
	public void DestroyResource()
	{

		// Only the lists are emptied, so any later request for an id reloads it from its bundle.
		propTexture_List.Clear();
		heroHeadTexture_List.Clear();
		heroCardTexture_List.Clear();

        ChangeServerData.isPlayerGride=false;
	}  



}
