/*
 * Shows a level intro with the chapter sprite, the level number and the level name read from
 * TFGameManager. CreateMonster starts a texture bundle load for every serialized monster ID and
 * waits until each one has stored its textures. It then spawns one texture animation per monster
 * in a row under this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TFLevelAnimationPanel : TFDestroySelf
{
    [SerializeField]
    UISprite charpt;
    [SerializeField]
    UILabel wave;
    [SerializeField]
    UILabel levelname;

    [SerializeField]
    List<string> monsterid = new List<string>();

    Dictionary<string, List<Texture>> dicMonster = new Dictionary<string, List<Texture>>();
    void Start()
    {
        //描示章节
        charpt.spriteName = "sept" + (TFGameManager.instance.currentLevelMapId / 10 + 1);
        //描述关卡
        int temp = (TFGameManager.instance.CurrentLevelId + 1) % 20;
        // CurrentLevelId + 1 is wrapped into 1–20. For ID 19, 20 % 20 = 0, which becomes 20. For
        // ID 20, the result is 1.
        int waveNum = temp == 0 ? 20 : temp;
        wave.text = "第" + waveNum + "关";
        //描述关卡名称
        levelname.text = TFGameManager.instance.mtfGameXmlData.lsDescribe[TFGameManager.instance.currentLevelMapId];
        StartCoroutine(CreateMonster());
    }

    void LoadMonsterTexture(string str)
    {
        string strUrl = "MonsterTexture/" + str + ".assetbundle";
        // The load completes through this callback, which stores the list under the ID that
        // CreateMonster polls for. Objects that are not textures are added as null. Unload(false)
        // keeps the loaded textures usable.
        TFLoadAssets.instance.GetAssetsSD(strUrl, delegate(WWW www)
        {
            AssetBundle bundle = www.assetBundle;
            Object[] objs = bundle.LoadAll();
            List<Texture> lsTexture = new List<Texture>();
            for (int j = 0; j < objs.Length; j++)
            {
                lsTexture.Add(objs[j] as Texture);
            }
            dicMonster[str] = lsTexture;
            bundle.Unload(false);
        });
    }

    IEnumerator CreateMonster()
    {
        //加载怪物
        for (int i = 0; i < monsterid.Count; i++)
        {
            LoadMonsterTexture(monsterid[i]);
        }
        // The dictionary is polled every 0.2 s until it holds one entry per listed monster ID.
        while (dicMonster.Count != monsterid.Count)
        {
            yield return new WaitForSeconds(0.2f);
        }

        //生成怪物
        for (int i = 0; i < monsterid.Count; i++)
        {
            // Monsters are spaced 100 apart starting at x = -200. For example, i = 0 gives -200
            // and i = 4 gives 200, all at y = -100.
            Vector3 pos = new Vector3(i * 100, -100, 0) - new Vector3(200, 0, 0);
            GameObject monster = TFGameTool.InstantiateUIObject(TFMainMenuPanel.instance.pfbTextureAnimation, pos);
            monster.transform.parent = transform;
            monster.transform.localScale = Vector3.one;
            //播放动画
            TFPlayTextureAnimation monsterattribute = monster.GetComponentInChildren<TFPlayTextureAnimation>();
            // The loaded texture list becomes the frames of the spawned animation.
            monsterattribute.currentAnimation.lsTexture = dicMonster[monsterid[i]];
        }

    }
}
