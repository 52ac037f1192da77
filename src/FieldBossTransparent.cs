/*
 * Sets the boss's spine renderer to white with the given alpha; it needs a FieldBoss on the same
 * object.
 */
using UnityEngine;

// ボスの透明度を設定するためのクラス
// fieldbossか、fieldbossのとこにアタッチ
public class FieldBossTransparent : MonoBehaviour
{
	FieldBoss boss;

	void Awake()
	{
		boss = GetComponent<FieldBoss>();
	}


	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
	
	// 透明にする
	public void SetAlpha(float alpha)
	{
		boss.bossAnimation.GetComponent<Renderer>().material.color = new Color(1,1,1,alpha);
	}
}
