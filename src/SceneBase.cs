using System.Collections;
using UnityEngine;

/// <summary>
/// A scene's root script. On start it applies a fresh TParam, then runs In.
/// </summary>
public abstract class SceneBase<TParam> : MonoBehaviour where TParam : SceneParam, new()
{
	public abstract IEnumerator Apply(TParam param);

	public abstract IEnumerator In();

	public abstract IEnumerator Out();

	IEnumerator Start()
	{
		yield return Apply(new TParam());
		yield return In();
	}
}
