// Stand-in for UnityEngine's trigger contacts on the flat ground: a character (its CharacterController) that stands
// inside an enabled box collider sends OnTriggerEnter(controller), the first frame, then OnTriggerStay(controller), to
// the box's object (a level door's trigger, a regen trigger). Heights are not compared.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Triggers
	{
		static HashSet<Tuple<Collider, Collider>> inside = new HashSet<Tuple<Collider, Collider>>();

		internal static void Step()
		{
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
				if (box.enabled)
					boxes.Add(box);
			List<CharacterController> characters = new List<CharacterController>();
			foreach (CharacterController character in Object.FindObjectsOfType(typeof(CharacterController)))
				if (character.enabled)
					characters.Add(character);

			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			foreach (BoxCollider box in boxes)
			{
				Vector3 center = box.transform.TransformPoint(box.center);
				Vector3 scale = box.transform.lossyScale;
				foreach (CharacterController character in characters)
				{
					Vector3 d = character.transform.position - center;
					if (Math.Abs(d.x) > Math.Abs(box.size.x * scale.x) / 2f + character.radius
						|| Math.Abs(d.z) > Math.Abs(box.size.z * scale.z) / 2f + character.radius)
						continue;
					Tuple<Collider, Collider> contact = Tuple.Create<Collider, Collider>(box, character);
					now.Add(contact);
					box.gameObject.SendMessage(inside.Contains(contact) ? "OnTriggerStay" : "OnTriggerEnter", character, SendMessageOptions.DontRequireReceiver);
				}
			}
			inside = now;
		}
	}
}
