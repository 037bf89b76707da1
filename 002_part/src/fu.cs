/*
 * Each frame sizes this particle emitter from the root controller's water_splash_speed, with the
 * maximum 30% above the minimum: a value of 2 gives sizes from 2 to 2.6.
 */
using System;
using UnityEngine;
		
[Serializable]
public class fu : MonoBehaviour
{
		ThirdPersonController player;
		
		ParticleEmitter emit;
		
				public virtual void Start ()
				{
					player=(ThirdPersonController)transform.root.GetComponent(typeof(ThirdPersonController));
					
					emit = (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
				}
				
				public virtual void Update ()
				{
					emit.minSize=player.water_splash_speed;
					emit.maxSize=player.water_splash_speed+player.water_splash_speed*0.3f;
				}
	}
