/*
 * Forwards collision-enter events on a weapon object to its WeaponInstBase through
 * CollisionImpulse; collisions before Init are ignored.
 */
using Assets.Scripts.Weapons;
using UnityEngine;

public class WeaponInstCollisionListener : MonoBehaviour
	{
		WeaponInstBase _baseInstComp;

		public void Init(WeaponInstBase baseInstComp)
		{
			_baseInstComp = baseInstComp;
		}

		void OnCollisionEnter(Collision c)
		{
			if (_baseInstComp != null)
			{
				_baseInstComp.CollisionImpulse(c);
			}
		}
	}
