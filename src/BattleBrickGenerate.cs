/*
 * Spawns a brick under parent every 0.05 s, alternating sides and raising health in steps over
 * time. The base health comes from the firing power of fort level main.
 */
using System.Collections;
using UnityEngine;

public class BattleBrickGenerate : MonoBehaviour
{
	public GameObject brick;

	public Transform parent;

	private bool moveToMe;

	[HideInInspector]
	public int main;

	private float maxPower;

	public Material ioMat;

	private static BattleBrickGenerate instance;

	public static BattleBrickGenerate Instance => instance;

	private void Awake()
	{
		instance = this;
	}

	public void GenerateBrick()
	{
		maxPower = GetMaxPower();
		// It is started by name so that StopGenerate's string-based StopCoroutine can stop it.
		StartCoroutine("GenerateBrickIE");
	}

	public void StopGenerate()
	{
		StopCoroutine("GenerateBrickIE");
	}

	private IEnumerator GenerateBrickIE()
	{
		float time = 0f;
		float fade = 1f;
		while (true)
		{
			GameObject shit2 = Object.Instantiate(brick, parent);
			BattleBrick component = shit2.GetComponent<BattleBrick>();
			component.moveToMe = moveToMe;
			if (!moveToMe)
			{
				shit2.GetComponent<MeshRenderer>().material = ioMat;
			}
			// Health is a fifth of maxPower times fade, and fade rises by 0.5 about every 40
			// bricks. With maxPower 100, bricks get 20, then 30, then 40.
			component.healthInt = maxPower / 5f * fade;
			moveToMe = !moveToMe;
			time += 0.05f;
			if (time > 2f)
			{
				fade += 0.5f;
				time = 0f;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}

	private float GetMaxPower()
	{
		// main must already be set, which GenerateIoFort does; main 0 would index forts at -1. The
		// result is shootAtack divided by shootRate: attack 10 at rate 0.5 gives 20.
		ShootBall3D component = FortManager3D.Instance.forts[main - 1].Find("RealTank").GetComponent<ShootBall3D>();
		return 1f / component.shootRate * component.shootAtack;
	}
}
