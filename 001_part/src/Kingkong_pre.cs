/*
 * Shows a localized notice about catching King Kong, then after five seconds asks a Move_Scene
 * receiver on this GameObject to load the scene named in move_scene.
 */
using UnityEngine;
using System.Collections;

public class Kingkong_pre : MonoBehaviour 
{
	public string move_scene;
	/// <summary>
	/// Only element 0 is written, so the array needs at least one entry or Set_Label throws before
	/// the scene move starts.
	/// </summary>
	public UILabel[] label;

	void Start()
	{
		Set_Label();

		StartCoroutine(Move(5));
	}

	void Set_Label()
	{
		// The language comes from the device's system language, not from the LANGUAGE preference
		// that Intro_1 reads; any language other than the ten tested gets the English text in the
		// final branch.
		if (Application.systemLanguage == SystemLanguage.Korean) 
		{
			label[0].text = "킹콩을 잡으면 성장하는 티라노사우루스를 펫으로 드립니다.";
		}
		else if (Application.systemLanguage == SystemLanguage.French) 
		{
			label[0].text = "Si vous attrapez un King Kong, nous vous offrons comme animal de compagnie un T-rex en pleine croissance.";
		}
		else if (Application.systemLanguage == SystemLanguage.Russian) 
		{
			label[0].text = "Если вы поймаете Кинг Конга, мы подарим вам растущего Ти-Рекса в качестве домашнего животного.";
		}
		else if (Application.systemLanguage == SystemLanguage.Italian) 
		{
			label[0].text = "Se catturi un King Kong, ti daremo un T-Rex in crescita come animaletto.";
		}
		else if (Application.systemLanguage == SystemLanguage.Spanish) 
		{
			label[0].text = "Si captura un King Kong, le daremos un T-Rex en crecimiento como mascota.";
		}
		else if (Application.systemLanguage == SystemLanguage.German) 
		{
			label[0].text = "Wenn du einen King Kong fängst, geben wir dir einen erwachsenen T-Rex als Haustier.";
		}
		else if (Application.systemLanguage == SystemLanguage.Portuguese) 
		{
			label[0].text = "Se apanhares um King Kong, damos-te um T-Rex em crescimento, como animal de estimação.";
		}
		else if (Application.systemLanguage == SystemLanguage.Turkish) 
		{
			label[0].text = "Eğer bir King Kong yakalarsanız, size büyüyen bir T-rax’i evcil hayvanınız olarak vereceğiz.";
		}
		else if (Application.systemLanguage == SystemLanguage.Japanese) 
		{
			label[0].text = "あなたはキングコングをキャッチした場合、我々はあなたに成長して与えるペットとしてのT-REX.";
		}
		else if (Application.systemLanguage == SystemLanguage.Chinese) 
		{
			label[0].text = "如果你捕獲一個金剛，我們會給你一個不斷增長的暴龍作為寵物。";
		}
		else 
		{
			label[0].text = "If you catch a King Kong, we will give you a growing T-rax as a pet.";
		}
	}
	
	/// <summary>
	/// WaitForSeconds counts scaled time, so the scene change waits as long as Time.timeScale is 0.
	/// DontRequireReceiver means nothing happens if no component on this GameObject handles
	/// Move_Scene.
	/// </summary>
	IEnumerator Move(int _time)
	{
		yield return new WaitForSeconds(_time);
		gameObject.SendMessage("Move_Scene", move_scene, SendMessageOptions.DontRequireReceiver);
	}
}
