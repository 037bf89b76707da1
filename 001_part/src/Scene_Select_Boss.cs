/*
 * Shows the raid boss picked for the current hellgate tier, enables hunting only when the player's
 * grade is high enough, and sends the player on to the boss map or to other scenes.
 * Create_Character is the hub. It reads the tier and that tier's cursor from ObscuredPrefs, and
 * Get_Respawn picks a marker Transform whose name is also the boss prefab name. It then spawns the
 * model, checks the grade against a level table, saves the boss name and fills the labels through
 * Set_Label. The tier buttons and the previous/next buttons only write prefs and call it again.
 * After Button_Hunting runs, hunting_flag blocks the navigation and selection buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Scene_Select_Boss : MonoBehaviour {
	
	/// <summary>
	/// One marker array per hellgate tier. Each element's GameObject name is the prefab name under
	/// Resources "Raid Monsters/model/", and its position and rotation place the spawned model.
	/// </summary>
	public Transform[]	respawn_hellgate_1;
	public Transform[]	respawn_hellgate_2;
	public Transform[]	respawn_hellgate_3;
	public Transform[]	respawn_hellgate_4;
	
	/// <summary>
	/// Title and description labels, filled by Set_Label from create_boss_name.
	/// </summary>
	public UILabel		label_content_camp;
	public UILabel		label_camp;
	/// <summary>
	/// Current tier, 0 to 3, reloaded from HELLGATE_LEVEL_SELECT on each Create_Character call.
	/// </summary>
	private int			hellgate_level_select;
	/// <summary>
	/// The spawned boss model. Create_Character destroys and replaces it on every call, so only one
	/// is shown.
	/// </summary>
	public GameObject	create_boss;
	public string		create_boss_name;
	
	/// <summary>
	/// A pair: after each Create_Character exactly one of the two is active, depending on the grade
	/// check.
	/// </summary>
	public GameObject	button_hunting;
	public GameObject	button_lock;
	
	/// <summary>
	/// Index into the current tier's marker array. Get_Respawn sets character_focus_max to that
	/// array's last index, and the previous/next buttons use it to wrap around.
	/// </summary>
	public int			character_focus;
	public int			character_focus_max;
	
	/// <summary>
	/// Visible only while the grade check fails; it then shows the required grade.
	/// </summary>
	public UILabel label_limited_level;

    public UIToggle toggle_single;

    /// <summary>
    /// Set by Button_Hunting and never cleared in this class, so every button that checks it stays
    /// inert for the rest of the scene.
    /// </summary>
    private bool hunting_flag = false;
	
	void Start () {

         // Destroys the AdMob banner if one exists.
         if (Admob.bannerView != null)
         {
              Admob.bannerView.Destroy();
         }

		// Resets the single-player flag and difficulty to 0 on every scene entry. The toggle
		// handlers below change them afterwards.
		ObscuredPrefs.SetInt ("BOSS_SINGLE_FLAG", 0);
		ObscuredPrefs.SetInt ("BOSS_MODE", 0);

        Create_Character();
	}
	
	/// <summary>
	/// Rebuilds the whole view from prefs: tier and cursor, model, grade gate, saved boss name,
	/// labels, and a Connect_Server notice. Because it reloads the cursor from prefs, every caller
	/// that changes the selection writes prefs first.
	/// </summary>
	void Create_Character () {
	
		hellgate_level_select 	= 		ObscuredPrefs.GetInt	("HELLGATE_LEVEL_SELECT");
		// The cursor is saved per tier under a key suffixed with the tier number, such as
		// HELLGATE_LEVEL_SELECT_CUR_2 for tier 2, so each tier remembers its own boss.
		character_focus 		= 		ObscuredPrefs.GetInt	("HELLGATE_LEVEL_SELECT_CUR_" +  	hellgate_level_select);
		Debug.Log("hellgate_level_select:  " +  	hellgate_level_select);
		Debug.Log("character_focus:  " +  	character_focus);
		
		if (create_boss) {
			// DestroyImmediate removes the old model at once instead of at the end of the frame,
			// so it never shows beside the new one.
			DestroyImmediate(create_boss);
		}
		
		Transform respawn_pos = null;
		// Get_Respawn may reset character_focus to 0 when the saved cursor is too large. It runs
		// before raid_level_focus is computed, so the grade check uses the corrected cursor.
		respawn_pos = Get_Respawn();
		string character_name = respawn_pos.gameObject.name;
		
		Debug.Log("character :" + character_name);
		// The marker's name picks the prefab. The model is created at the origin and then moved
		// onto the marker's position and rotation.
		create_boss = Instantiate (Resources.Load ("Raid Monsters/model/" + character_name, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
		Debug.Log("player_character :" + create_boss);
		create_boss.transform.position 	= respawn_pos.position;
		create_boss.transform.rotation 	= respawn_pos.rotation;

		
		// START_CHARACTER is stored one-based. Subtracting 1 gives the zero-based slot used in the
		// PLAYER_GRADE_ key.
		int select_character = ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		int player_grade = ObscuredPrefs.GetInt ("PLAYER_GRADE_" + select_character);
		Debug.Log ("player_grade: " + player_grade);
		
		// Minimum player grade for each raid slot: 23 entries, indexed 0 to 22. The tiers cover
		// consecutive ranges of this table.
		int[] raid_level = {0, 3,
			4, 5, 6, 7, 8, 9, 10, 13, 15, 18,
			20, 23, 25, 28, 30, 33, 35, 40,
			45, 50, 60};
		
		// Turns tier and cursor into one index into raid_level. Tier 0 starts at 0, tier 1 at 12,
		// tier 2 at 19, and tier 3 always uses 22. For example, tier 1 with cursor 2 gives index
		// 14, so a grade of raid_level[14] = 25 is needed; tier 2 with cursor 0 gives 19, needing
		// 40.
		int raid_level_focus = 0;
		if (hellgate_level_select == 0) {
			raid_level_focus = character_focus + 0;
		} else if (hellgate_level_select == 1) {
			raid_level_focus = character_focus + 12;
		} else if (hellgate_level_select == 2) {
			raid_level_focus = character_focus + 19;
		} else if (hellgate_level_select == 3) {
			raid_level_focus = 22;
		}
		Debug.Log ("raid_level_focus: " + raid_level_focus);
		
		// A grade equal to the threshold passes. When the check fails, the lock button and label
		// replace the hunt button, for example "Limited Level 60" for tier 3.
		if (player_grade >= raid_level[raid_level_focus]) {
			button_hunting.SetActive (true);
			button_lock.SetActive (false);
			label_limited_level.enabled = false;
		} else {
			button_hunting.SetActive (false);
			button_lock.SetActive (true);
			label_limited_level.enabled = true;
			label_limited_level.text = "Limited Level " + raid_level[raid_level_focus];
		}
		
		// The marker name is also the key that Set_Label and Button_Hunting compare against.
		create_boss_name = character_name;
		
		// Written on every rebuild, so the stored name always matches the model on screen.
		ObscuredPrefs.SetString("LOAD_RAID_BOSS", create_boss_name);
		
		Set_Label ();
		
		// Any component on this GameObject with a Connect_Server method receives the raid index.
		// No receiver is required, so the call is dropped when none exists.
		gameObject.SendMessage("Connect_Server", raid_level_focus, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Compares the exact, case-sensitive boss name and writes a display title and description. A
	/// name with no branch leaves both labels showing the previous boss's text.
	/// </summary>
	void Set_Label () {
	
		if (create_boss_name == "MUMMY") {
			label_camp.text = "MUMMY";
			label_content_camp.text = "A Mummy is a deceased animal or human whose skin and organs have been preserved by either intentional or accidental exposure to chemicals, extreme cold, very low humidity, or lack of air. Mummies of humans and other animals have been found on every continent, both as a result of natural preservation through unusual condition, and as cultural artifacts. Mummies have many powers provided to them by their cursed nature which only grow stronger as they consume the living";		
		} else if (create_boss_name == "ogre") {
			label_camp.text = "OGRE";
			label_content_camp.text = "Ogres are creatures that patrol woodlands in search of humans to eat. They are very dangerous and, if sighted, one should flee before it sees its new prey. Ogres sometimes kill for enjoyment. Ogres tend to be stupid, lazy and vain. In some physical descriptions they have horns and fangs. In European mythology, the term Ogre is often interchangeable with Troll and Giant, and this has led to relations between these creatures in popular fantasy and role-playing games.";
		} else if (create_boss_name == "TROLL") {
			label_camp.text = "TROLL";
			label_content_camp.text = "A troll is a supernatural being in Norse mythology and Scandinavian folklore. In origin, troll may have been a negative synonym for a jötunn (plural jötnar). In Old Norse sources, beings described as trolls dwell in isolated rocks, mountains, or caves, live together in small family units, and are rarely helpful to human beings.Later, in Scandinavian folklore, trolls became beings in their own right, where they live far from human habitation, are not Christianized, and are considered dangerous to human beings. Depending on the region from which accounts of trolls stem, their appearance varies greatly; trolls may be ugly and slow-witted, or look and behave exactly like human beings, with no particularly grotesque characteristic about them.";
		} else if (create_boss_name == "skeleton") {
			label_camp.text = "SKELETON";
			label_content_camp.text = "A Skeleton is the internal framework of most vertebrates. However, after the flesh of a dead individual has decayed away, necromancy can be employed to raise it in a similar fashion to other mindless undead, such as zombies. In fact, if the necromantic spell employed to raise a zombie does not prevent decay, a zombie will eventually become a skeleton.";
		} else if (create_boss_name == "CYCLOP") {	
			label_camp.text = "CYCLOP";
			label_content_camp.text = "The cyclops is generally described as a one-eyed monster possessing a huge body and, sometimes, fearsome tusks. Their skin is much tougher than a human's, and usually in human-like or brown/green/red/gray tone, and their hands and feet are usually drawn as having three to five digits, some depictions showing them with elephant-like feet. As the skin is usually shown to be tough enough to protect them from the ancient Greek bronze weapons and arrows, the eye is sometimes the only weak spot of a cyclops. Sharp claws, pointy ears, either fat or muscular bodies and one or more horns are not uncommon in modern sources, most likely to make them more monstrous than their mythological counterparts. The size of the adult cyclops can vary by source, but as primordial beings,";
		} else if (create_boss_name == "GOLEM") {	
			label_camp.text = "GOLEM";
			label_content_camp.text = "A Golem is a legendary creature in Jewish folklore. They are animated anthropomorphic beings, magically created entirely from inanimate matter (usually out of stone and clay.) Golems are passive creatures, but because of stereotyping, many non-Jewish appearances portray the Golem as violent. An average golem is a large, tall monster; it is humongous and heavy, and its forehead is marked with holy words. It follows whatever its creator tells it to do. Golems in the Jewish tradition have no souls; they are like robots. It is on very rare occasion that they can speak. They receive orders either verbally or through magical slips of paper put under their tongues or in some myths in compartments in their heads. In some fiction stories (such as Discworld)";
		} else if (create_boss_name == "CHIMERA") {
			label_camp.text = "CHIMERA";
			label_content_camp.text = "Homer's brief description in the Iliad is the earliest surviving literary reference: a thing of immortal make, not human, lion-fronted and snake behind, a goat in the middle, and snorting out the breath of the terrible flame of bright fire. Elsewhere in the Iliad, Homer attributes the rearing of Chimera to Amisodorus. Hesiod's Theogony follows the Homeric description: he makes the Chimera the issue of Echidna: She was the mother of Chimaera who breathed raging Greek. An autonomous tradition, one that did not rely on the written word, was represented in the visual repertory of the Greek vase-painters. The Chimera first appears at an early stage in the repertory of the proto-Corinthian pottery-painters, providing some of the earliest identifiable mythological scenes";
		} else if (create_boss_name == "Hellhound") {
			label_camp.text = "HELL HOUND";
			label_content_camp.text = "Hellhounds are said to be the hunting team of Satan. If you see 3 in your life, you will die. They are usually described as large black dogs with red eyes that are 6-7 feet long. They are fierce hounds that have a durable, powerful body that's always burning uncontrollably with seething desire, and they have a severely ferocious disposition like hellfire. With their excellent sense of smell, they acutely sense the odor of the human men who will end up as their prey, and attack and rape them as soon as they find them without any regard for consent.";
		} else if (create_boss_name == "VAMPIRE") {
			label_camp.text = "VAMPIRE";
			label_content_camp.text = "Vampires are mythical beings who subsist by feeding on the life essence (usually blood) of living creatures. In folkloric tales, vampires often visited loved ones and caused mischief or deaths in the neighborhood they inhabited when they were alive. A vampire's appearance is the same as when they were humans, however they have common features, such as fangs, which usually descend at will, when they're about to feed, threatened, or attacking. Vampirism is spread by the ingestion of vampire blood or by its direct introduction to the human blood stream. Newly turned vampires are confused and disoriented, especially while adjusting to the overwhelmingly sharp senses and sensitivity to light. Bloodlust usually sets in after and drives the newborns into a killing spree.";
		} else if (create_boss_name == "wyvern") {
			label_camp.text = "WYVERN";
			label_content_camp.text = "They have been spotted in almost every area, but they mainly live in the volcano and the swamp. They travel in groups and live in damp, water-rich areas such as the Tower, Jungles, Swamp, and Gorge. However Wyvern is known to migrate to areas of extreme heat, namely Volcanoes and Deserts, making them widely adapted to any subtropical environment. They attack by spitting poison and use a variety of melee attacks, such as flicks of the tail and flying tackles. These attacks are not extremely dangerous but offer great annoyance if the hunter is engaged with a larger, more attention-demanding foe.";
		} else if (create_boss_name == "gargoyle") {
			label_camp.text = "GARGOYLE";
			label_content_camp.text = "A Gargoyle is a living monster that was made of stones. They come in many varieties: some are full bodied, often with wings; others are simply disembodied visages that simply watch (having only half a body.) Gargoyles are not the same as other stone beings, such as the Golem as Gargoyles are always in the form of in-human, possibly demonic, creatures. They stand guard in gothic-style structures, such as Cathedrals and European castles. It has also been said that Gargoyles only come alive to fend off evil, which would explain them being found on churches commonly. So there is a possibility that Gargoyles just look evil and scary to fend off bad intruders. (It is also said in some small legends that they are a type of lesser guardian angel that is sometimes often considered";
		} else if (create_boss_name == "Cave_Monster") {
			label_camp.text = "CAVE MONSTER";
			label_content_camp.text = "When a human is exposed to the parasite, their body gradually mutates into a form better suited for a cave environment. It is unknown how long the transformation takes. These monsters have the ability to see with echolocation, can fly, swim, and are smart enough to lay traps and steal vital supplies from potential victims. They are, however, sensitive to bright light and focused sonic waves.";
		} else if (create_boss_name == "CYCLOP_big") {
			label_camp.text = "CYCLOP BOSS";
			label_content_camp.text = "Cyclops Big is slightly larger than normal cyclops, but generally looks identical. Cyclops Big’s weapon of choice seems to be the most common blunt ones, such as a large wooden club, giant ax, trees and even large rocks. Although the Cyclops Big is usually shown to have human-like faces, with humanoid noses, beard and hair, they are sometimes shown to have different features, such as having no hair of any kind and having snake-like snouts. As a result of their large size they are prone to sloth and apathy, most of the race being quite neutral.";
		} else if (create_boss_name == "CERBERUS") {
			label_camp.text = "CERBERUS";
			label_content_camp.text = "Cerberus was the gigantic hound which guarded the gates of Haides. He was posted to prevent ghosts of the dead from leaving the underworld. Kerberos was described as a three-headed dog with a serpent's tail, a mane of snakes, and a lion's claws. Some say he had fifty heads, though this number might have included the heads of his serpentine mane. There have been many attempts to explain the depiction of Cerberus. A 2nd century CE Greek known as Heraclitus the paradoxographer - not to be confused with the 5th century BCE Greek philosopher Heraclitus - claimed euhemeristically that Cerberus had two pups that were never away from their father, and that Cerberus was in fact a normal (though very large) dog, but that artists incorporating the two pups into their work made it appear as if his two children were in fact extra heads.";
		} else if (create_boss_name == "Demon") {
			label_camp.text = "DEMON";
			label_content_camp.text = "Cerberus was the gigantic hound which guarded the gates of Haides. He was posted to prevent ghosts of the dead from leaving the underworld. Kerberos was described as a three-headed dog with a serpent's tail, a mane of snakes, and a lion's claws. Some say he had fifty heads, though this number might have included the heads of his serpentine mane. There have been many attempts to explain the depiction of Cerberus. A 2nd century CE Greek known as Heraclitus the paradoxographer - not to be confused with the 5th century BCE Greek philosopher Heraclitus - claimed euhemeristically that Cerberus had two pups that were never away from their father, and that Cerberus was in fact a normal (though very large) dog, but that artists incorporating the two pups into their work made it appear as if his two children were in fact extra heads.";
		} else if (create_boss_name == "bullhound") {
			label_camp.text = "BULL HOUND";
			label_content_camp.text = "There are things that roam the realms of the other worlds that give even demons a shiver. The Bull hound is one of those creatures. Being worse than beast or demon, it combines the most fearsome and most dangerous traits of both kinds to an amalgam of fearsome power. Containing the malice and ferocity of three demons, the Hellhound uses the malignant abilities of its three heads to cause as much damage as it can. Said to be three times meaner than the average hellbeast, its three heads are so frightening in their hellish rage that lesser men are said to have died already on sight of this walking menace of ichor and fangs. Sometimes one of these demon beasts is captured and trained by powerful demons to something that could be vaguely called a forced loyalty to their fearsome masters. As long as they respect their masters as the stronger one";
		} else if (create_boss_name == "EVIL_WATCHER") {
			label_camp.text = "EVIL WATCHER";
			label_content_camp.text = "Evil Watcher is a physically harmless monster in the same class as a floating eye. Being basically giant, monocular eyeballs, they can safely be assumed to perform many functions of a living being (such as eating and drinking) using magic, though it is possible that they have fewer needs than more conventional living beings.\u2003One researcher has asserted that Evil Eyes do not eat or drink, but do sleep. Eat thou not the bread of him that hath an evil Watcher, neither desire thou his dainty meats.";
		} else if (create_boss_name == "fishman") {
			label_camp.text = "FISHMAN";
			label_content_camp.text = "The Fish-man is portrayed as a tall and scaly amphibian humanoid with webbed hands. He is most often colored dark green. He is also very physically strong, and an expert swimmer. He seems to be strong in water, as if it rejuvenates him. He also might have a weakness in fire, causing him the shed his gills. Finally, he seems to have a liking for young, beautiful women. Little is known about where the Gill-man came from. One source says he is the last surviving member of a cannibalistic alien race. However, the most accepted is that he is the sole survivor of an amphibious race of humanoid that thrived in the Devonian period.";
		} else if (create_boss_name == "TREE_ENT") {
			label_camp.text = "TREE ENT";
			label_content_camp.text = "Tree Ent is large Man-like, almost Troll-like, figure, at least fourteen foot high, very sturdy, with a tall head, and hardly any neck. Whether it was clad in stuff like green and grey bark, or whether that was its hide, was difficult to say. At any rate the arms, at a short distance from the trunk, were not wrinkled, but covered with a brown smooth skin. The large feet had seven toes each. The lower part of the long face was covered with a sweeping grey beard, bushy, almost twiggy at the roots, thin and mossy at the ends. But at the moment the hobbits noted little but the eyes. These deep eyes were now surveying them, slow and solemn, but very penetrating.";
		} else if (create_boss_name == "DRAGONIDE") {
			label_camp.text = "DRAGONIDE";
			label_content_camp.text = "He has clawed wings and feet, a long neck, slender body and a long, sharp, horn on the end of the snout. He has small spikes along his back. His constant consumption of strange magical particles which were strongly connected to the element of ice changed this type of dragons into a new breed over time. Even though they are still young compared with other dragons, they carry a strong dragon heritage and the consumed particles fueled their strength even more. Their arrogance does not allow them to be something less than other dragons and so their temper is even worse than that of their dragon cousins. The feeling to have to prove themselves all the time makes them reckless and aggressive and with that even more dangerous. Dragonide usually get along well with other dragonides for a while. However, mixed communities often suffer from prejudices and lethal";
		} else if (create_boss_name == "WEREWOLF") {
			label_camp.text = "WEREWOLF";
			label_content_camp.text = "Werewolves, also known as Lycanthropes, are a race of partially-human supernatural creatures, able to morph into a human and wolf. There is no cure for Lycanthropy. Werewolves are people who have been cursed, born, or asked to turn into any sort of Human-Wolf Hybrid. Werewolves are humanoid carnivores, the ultimate combination of wolves and humans. They feed on prey found nearby, which, due to the increase of urban areas, are mostly humans. The transformation only occurs after a werewolf bites a victim, the way werewolves continue the spread of Lycanthropy. However, they are capable of having children who born werewolves. In their werewolf form, their bodies change rapidly, changing into a fitting definition of predators. Their nails increase to sharp, long claws, fangs increase in size and eyes resemble those of a wolf rather than of a human. There are two";
		} else if (create_boss_name == "Snow_queen") {
			label_camp.text = "SNOW QUEEN";
			label_content_camp.text = "Snow queen is fallen shamans who rose from the ranks of the raiders and learned their arts from their head shaman. They rely on some strange kind of substance or drug to maintain their powers over ice and cold. Several of them serve the raider tribes with their magic, others are on missions for their sinister leader and can be encountered almost everywhere in the North. Again others became renegades and work only for their own agenda. Those renegade witches are even more hostile and dangerous. Snow queen make use of icy & snow variants of known spells and are schooled in the basics of shamanism and nature magic. This strange blend of sorcery and animism hints that they have been influenced by both magical schools in some way. It is speculated that a sorcerer might have tried to 'convert' shamans to the conventional ways of teachings and shared some wisdom with them.";
		} else if (create_boss_name == "Hellhound_Boss") {
			label_camp.text = "HELLHOUND BOSS";
			label_content_camp.text = "Hellhound Boss has larger tusks than Hellhound, and a layer of white fur, as opposed to Hellhound's black fur. Hellhound boss is more agile when running and proficient at finding and locking onto their victims. They have excellent tracking skills, and can be very aggressive towards their accompanying pack of Hellhound when hungry. Hellhound Boss appears older, with extremely long, large tusks and a Mohawk on its forehead. It is capable of great strength and unexpected behavior, including body slams and lifting large chunks of the ground to toss at Hunters.";
		} 
	}
	
	/// <summary>
	/// Returns the marker at character_focus in the current tier and stores that tier's last index
	/// in character_focus_max. A cursor past the end wraps to 0: a saved cursor of 5 in a
	/// four-marker tier becomes 0, with max 3. The reset is in memory only; the pref keeps the old
	/// value until a previous/next press writes it.
	/// </summary>
	Transform Get_Respawn() {
		
		Transform respawn_pos = null;
		
		if (hellgate_level_select == 0) {
			
			if (character_focus >= respawn_hellgate_1.Length) {
				character_focus = 0;
			}
			respawn_pos  = respawn_hellgate_1[character_focus];
			character_focus_max = respawn_hellgate_1.Length - 1;
			
		} else if (hellgate_level_select == 1) {
			
			if (character_focus >= respawn_hellgate_2.Length) {
				character_focus = 0;
			}
			respawn_pos = respawn_hellgate_2[character_focus];
			character_focus_max = respawn_hellgate_2.Length - 1;
			
		} else if (hellgate_level_select == 2) {
			
			if (character_focus >= respawn_hellgate_3.Length) {
				character_focus = 0;
			}
			respawn_pos = respawn_hellgate_3[character_focus];
			character_focus_max = respawn_hellgate_3.Length - 1;
			
		} else if (hellgate_level_select == 3) {
			
			if (character_focus >= respawn_hellgate_4.Length) {
				character_focus = 0;
			}
			respawn_pos = respawn_hellgate_4[character_focus];
			character_focus_max = respawn_hellgate_4.Length - 1;
			
		}
		
		return respawn_pos;
	}

	public void	Button_Friend_List () {
		// Like the other guarded buttons, it returns at once after a hunt has started.
		if (hunting_flag) {
			return;
		}
		gameObject.SendMessage("Move_Scene", "4Force Online Friend List", SendMessageOptions.DontRequireReceiver);
	}

	public void	Button_Raid_List () {
		if (hunting_flag) {
			return;
		}
		// Sent to the main camera's GameObject rather than this one, so the Move_Scene receiver
		// must be on the camera.
		Camera.main.SendMessage("Move_Scene", "4Force Online Raid List", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Each tier button saves its tier and rebuilds the view. Create_Character then reloads that
	/// tier's own saved cursor.
	/// </summary>
	public void Button_Hellgate_1 () {
		if (hunting_flag) {
			return;
		}
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT", 0);
		Create_Character();
	}
	
	public void Button_Hellgate_2 () {
		if (hunting_flag) {
			return;
		}
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT", 1);
		Create_Character();
	}
	
	public void Button_Hellgate_3 () {
		if (hunting_flag) {
			return;
		}
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT", 2);
		Create_Character();
	}
	
	public void Button_Hellgate_4 () {
        if (hunting_flag)
        {
            return;
        }
		
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT", 3);
		Create_Character();
	}

	/// <summary>
	/// Steps back with wrap-around: from 0 it jumps to character_focus_max. The new cursor is saved
	/// for this tier before the rebuild, because Create_Character reads it back from prefs and
	/// would otherwise undo the step.
	/// </summary>
	public void Create_Character_Prev () {
		if (hunting_flag) {
			return;
		}		
		character_focus--;
		if (character_focus < 0) {
			character_focus = character_focus_max;
		}
		
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_" + hellgate_level_select,	character_focus);
		Create_Character();
	}
	
	/// <summary>
	/// Steps forward and wraps from the last index to 0; with max 3, cursor 3 becomes 0. It is
	/// saved first for the same reason as in Create_Character_Prev.
	/// </summary>
	public void Create_Character_Next () {
        if (hunting_flag)
        {
            return;
        }
		character_focus++;
		if (character_focus > character_focus_max) {
			character_focus = 0;
		}
		
		ObscuredPrefs.SetInt("HELLGATE_LEVEL_SELECT_CUR_" + hellgate_level_select,	character_focus);
		Create_Character();
	}
	
	/// <summary>
	/// Not guarded by hunting_flag. It only asks the spawned model to play its attack animation, if
	/// the model handles that message.
	/// </summary>
	public void Button_Play () {
		if (create_boss) {
			create_boss.SendMessage("Play_Attack_Animation", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns to the camp saved for the current character under DATA_CAMP_ (one-based
	/// START_CHARACTER minus 1). A stored value outside 0 to 3 sends no scene request.
	/// </summary>
	public void Button_back () {
		if (hunting_flag) {
			return;
		}
		int select_character = ObscuredPrefs.GetInt ("START_CHARACTER") - 1;
		int select_map = ObscuredPrefs.GetInt ("DATA_CAMP_" + select_character);
		
		if (select_map == 0) {
			gameObject.SendMessage("Move_Scene", "4Force Online Barbarian's Wood", SendMessageOptions.DontRequireReceiver);
		} else if (select_map == 1) {
			gameObject.SendMessage("Move_Scene", "4Force Online Dwarf's Town", SendMessageOptions.DontRequireReceiver);
		} else if (select_map == 2) {
			gameObject.SendMessage("Move_Scene", "4Force Online knights's field", SendMessageOptions.DontRequireReceiver);			
		} else if (select_map == 3) {
			gameObject.SendMessage("Move_Scene", "4Force Online Troll's Stone", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Sends the scene request for the map group containing the current boss name. The names must
	/// match Set_Label's spellings exactly, including case.
	/// </summary>
	public void Button_Hunting () {
		if (hunting_flag) {
			return;
		}
		if (create_boss_name == "MUMMY" || create_boss_name == "ogre" || create_boss_name == "TROLL" || 
			create_boss_name == "skeleton" || create_boss_name == "CYCLOP" || create_boss_name == "GOLEM" || 
			create_boss_name == "CHIMERA") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 0 Wildland", SendMessageOptions.DontRequireReceiver);
		} 
		else if (create_boss_name == "Hellhound" || 
			     create_boss_name == "VAMPIRE" || create_boss_name == "wyvern" || create_boss_name == "gargoyle" || 
			     create_boss_name == "Cave_Monster" || create_boss_name == "CYCLOP_big") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 1 Wildland Lava", SendMessageOptions.DontRequireReceiver);
		}
		else if (create_boss_name == "CERBERUS" || create_boss_name == "Demon" || create_boss_name == "bullhound" || 
				 create_boss_name == "Hellhound_Boss") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 4 Lava", SendMessageOptions.DontRequireReceiver);
		}
		else if (create_boss_name == "EVIL_WATCHER" || create_boss_name ==  "fishman") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 2 Water", SendMessageOptions.DontRequireReceiver);
		}
		else if (create_boss_name == "TREE_ENT" || create_boss_name == "DRAGONIDE" || 
				 create_boss_name == "WEREWOLF") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 3 Jungle", SendMessageOptions.DontRequireReceiver);
		}
		else if (create_boss_name == "Snow_queen") {
			
			gameObject.SendMessage("Move_Scene", "4Force Online Map Boss 5 Snow", SendMessageOptions.DontRequireReceiver);
		}

		// Set once the guard is passed, whether or not a scene request was sent, so this and the
		// other guarded buttons ignore later presses.
		hunting_flag = true;
	}
	
	/// <summary>
	/// Unguarded, so it still sends its scene request after a hunt has started.
	/// </summary>
	public void Button_Boss_Heart () {
		gameObject.SendMessage("Move_Scene", "4Force Online Boss Heart", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Stores the toggle as 1 or 0 under BOSS_SINGLE_FLAG, replacing the 0 written in Start.
	/// </summary>
	public void Toggle_Game_mode_single() {
		Debug.Log("Toggle_Game_mode_single ================= " + toggle_single.value);
        ObscuredPrefs.SetInt("BOSS_SINGLE_FLAG", toggle_single.value ? 1 : 0);
        Debug.Log("Toggle_Game_mode_single ================= " + ObscuredPrefs.GetInt("BOSS_SINGLE_FLAG"));
	}
	/// <summary>
	/// Difficulty is stored in BOSS_MODE as 0 for normal and 1 for hard; Start resets it to 0 on
	/// every entry.
	/// </summary>
	public void Toggle_Game_mode_normal() {
		Debug.Log("Toggle_Game_mode_normal =================");

		ObscuredPrefs.SetInt ("BOSS_MODE", 0);
	}
	public void Toggle_Game_mode_hard() {
		Debug.Log("Toggle_Game_mode_hard =================");

		ObscuredPrefs.SetInt ("BOSS_MODE", 1);
	}
	
	
}
