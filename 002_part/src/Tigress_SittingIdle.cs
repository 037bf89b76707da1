/*
 * Completes the mission once: the first collider whose root is tagged Ragdoll and sits on the
 * Ragdoll_No_Eat layer sends Start_Mission_Accomplished to the main camera.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
		
[Serializable]
public class Tigress_SittingIdle : MonoBehaviour
{
				bool enter_flag;
				
				
				public virtual void OnTriggerEnter (Collider other)
				{
					if(enter_flag) return;
					
					if(other.transform.root.gameObject.tag=="Ragdoll" && other.transform.root.gameObject.layer==LayerMask.NameToLayer("Ragdoll_No_Eat"))
					{
						enter_flag=true;
						Camera.main.SendMessage("Start_Mission_Accomplished", SendMessageOptions.DontRequireReceiver);
					}
				}
	}
