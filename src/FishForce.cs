/*
 * Swims a fish endlessly around a closed circle of radius 60 centred on where it started, placing
 * it on the first point first, while head and tail swing between plus and minus their angles in
 * endless one-second yoyo tweens.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class FishForce : MonoBehaviour
{
	public float HeadAngle = 20f;

	public float TailAngle = 40f;

	public Transform Head;

	public Transform Tail;

	private Vector3[] _path;

	private int nextPoint;

	private Vector3 nextWaypoint;

	private void Start()
	{
		InitPath();
		nextWaypoint = _path.First();
		Head.localRotation = Quaternion.Euler(Vector3.up * HeadAngle);
		Tail.localRotation = Quaternion.Euler(Vector3.up * TailAngle);
		DoAnimation();
	}

	private void DoAnimation()
	{
		Head.DOLocalRotate(Vector3.down * HeadAngle, 1f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
		Tail.DOLocalRotate(Vector3.down * TailAngle, 1f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Play();
		// One lap takes 40 seconds; Incremental looping adds the end-minus-start offset each lap,
		// which is zero here because the path closes.
		base.transform.DOPath(_path, 40f, PathType.CatmullRom).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetLookAt(0.01f)
			.Play();
	}

	private void InitPath()
	{
		_path = new Vector3[5];
		for (int i = 0; i < _path.Length; i++)
		{
			// The angle i·2π/4 gives 0°, 90°, 180°, 270° and 360°, so the fifth point repeats the
			// first and closes the loop.
			_path[i] = new Vector3(base.transform.position.x + Mathf.Cos((float)i * 2f * Mathf.PI / (float)(_path.Length - 1)) * 60f, base.transform.position.y, base.transform.position.z + Mathf.Sin((float)i * 2f * Mathf.PI / (float)(_path.Length - 1)) * 60f);
		}
		base.transform.position = _path[0];
	}
}
