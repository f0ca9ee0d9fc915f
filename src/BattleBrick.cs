/*
 * Drives one brick in a battle lane. On its first floor contact it levels itself and drops its
 * Rigidbody, then slides along local Z with chained tweens: toward positive Z when moveToMe is set
 * and negative Z otherwise. Only layer 9 hits whose tag matches the brick's side lower healthInt,
 * and that choice decides which flash, text, particle and sound follow. BattleBrickGenerate sets
 * healthInt and moveToMe right after instantiating, before Start reads them. DestroyThis removes
 * the brick without the destruction sounds and checks.
 */
using DG.Tweening;
using UnityEngine;

public class BattleBrick : MonoBehaviour
{
	private bool onFloor;

	[HideInInspector]
	public bool moveToMe;

	[HideInInspector]
	public float healthInt;

	private float totalHealth;

	private PSManager psManager;

	public GameObject brickShadow;

	public GameObject brickShadow2;

	public TextMesh healthText;

	private void Start()
	{
		// Shadow casting is switched on two seconds after spawning, not at once.
		Invoke("SetShadow", 2f);
		psManager = PSManager.Instance;
		string text = Conversion.StringUnitBrick(healthInt);
		healthText.text = text;
	}

	private void SetShadow()
	{
		GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
	}

	private void OnCollisionEnter(Collision collision)
	{
		// Only the first floor contact starts the levelling, and the retag to "Brick" happens once
		// with it.
		if (!onFloor && collision.gameObject.tag == "floor")
		{
			onFloor = true;
			CorrectRotate();
			base.tag = "Brick";
		}
		if (collision.gameObject.layer != 9)
		{
			return;
		}
		bool flag = false;
		string tag = collision.transform.tag;
		// A brick moving toward positive Z loses health only to "ownFort"-tagged hits, the other
		// side only to "ioFort". Other layer 9 hits still spawn particles but leave health alone.
		flag = ((moveToMe && tag == "ownFort") || (!moveToMe && tag == "ioFort"));
		if (flag)
		{
			float atk = collision.gameObject.GetComponent<BallAtk>().atk;
			healthInt -= atk;
		}
		if (healthInt > 0f)
		{
			if (flag)
			{
				OnAttacked();
				healthText.text = Conversion.StringUnitBrick(healthInt);
			}
			else
			{
				OnOtherAttacked();
			}
			GameObject objectFromPool = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("AtkPS", collision.transform.position, Quaternion.identity, psManager.parent);
			psManager.DestroyGO(objectFromPool);
			// These are two independent 1-in-50 rolls: "atk" plays on the first, otherwise "atk2"
			// on the second. So each plays on about 2% of hits, with "atk2" slightly less.
			if (UnityEngine.Random.Range(0, 50) == 0)
			{
				AudioManager.Instance.PlayAudio("atk");
			}
			else if (UnityEngine.Random.Range(0, 50) == 1)
			{
				AudioManager.Instance.PlayAudio("atk2");
			}
		}
		else if (flag)
		{
			// A non-matching hit when health is already zero or below does nothing.
			OnDestroied();
			Object.Destroy(base.gameObject);
		}
	}

	private void CorrectRotate()
	{
		// Both tweens last 0.5 s. The Rigidbody is removed only after levelling, so physics stops
		// moving the brick before the Z tweens take over.
		base.transform.DOLocalRotate(Vector3.zero, 0.5f).OnComplete(delegate
		{
			Move();
			Object.Destroy(GetComponent<Rigidbody>());
		});
		base.transform.DOLocalMoveY(-31f, 0.5f);
	}

	private void Move()
	{
		if (moveToMe)
		{
			// Each leg moves 5 units in 0.6 s with linear ease and starts the next one on
			// completion. That gives a steady speed of about 8.3 units per second, with no end
			// condition in this method.
			base.transform.DOLocalMoveZ(base.transform.localPosition.z + 5f, 0.6f).SetEase(Ease.Linear).OnComplete(delegate
			{
				Move();
			});
		}
		else
		{
			base.transform.DOLocalMoveZ(base.transform.localPosition.z - 5f, 0.6f).SetEase(Ease.Linear).OnComplete(delegate
			{
				Move();
			});
		}
	}

	private void OnAttacked()
	{
		// The flash is a copy of brickShadow at the brick's centre. It grows to 1.45 and fades to
		// 0.25 alpha in 0.2 s, then is destroyed.
		GameObject gameObject = Object.Instantiate(brickShadow, base.transform);
		Transform transform = gameObject.transform;
		transform.localPosition = Vector3.zero;
		transform.DOScale(1.45f, 0.2f).OnComplete(delegate
		{
			Object.Destroy(gameObject);
		});
		transform.GetComponent<MeshRenderer>().material.DOFade(0.25f, 0.2f);
	}

	private void OnOtherAttacked()
	{
	}

	private void OnDestroied()
	{
		GameObject objectFromPool = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("DestroyPS", base.transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
		psManager.DestroyGO(objectFromPool);
		MultiHaptic.HapticHeavy();
		AudioManager.Instance.PlayAudio("brick");
		if (UnityEngine.Random.Range(0, 50) == 0)
		{
			AudioManager.Instance.PlayAudio("atk");
		}
		else if (UnityEngine.Random.Range(0, 50) == 1)
		{
			AudioManager.Instance.PlayAudio("atk2");
		}
		if (moveToMe)
		{
			// Only the alarm of the brick's own side is stopped, and only when the matching
			// distance check returns a positive value.
			if (Battle.Instance.CheckAlarmDistance() > 0f)
			{
				BattleAlarm.Instance.StopAlarm();
			}
		}
		else if (Battle.Instance.CheckIOAlarmDistance() > 0f)
		{
			BattleAlarm.Instance.IOStopAlarm();
		}
	}

	public void DestroyThis()
	{
		// Unlike a destroying hit, this ignores health and skips haptics, sounds and the alarm
		// checks.
		GameObject objectFromPool = MarchingBytes.EasyObjectPool.instance.GetObjectFromPool("DestroyPS", base.transform.position + Vector3.up * 0.5f, Quaternion.identity, psManager.parent);
		psManager.DestroyGO(objectFromPool);
		Object.Destroy(base.gameObject);
	}
}
