/*
 * Enlarges the object's local scale by 1.35 on wake, since the build type is set to Android just
 * before the check.
 */
using UnityEngine;

public class MobileScaleUp : MonoBehaviour
{

	enum BuildType
	{
		None,
		Standalone,
		Web,
		Android,
		IPhone
	}

	bool doneScaling;
	BuildType build;




	void Awake()
	{
		build = BuildType.Android;
		
		if(build == BuildType.Android || build == BuildType.IPhone)
		{
			transform.localScale *= 1.35f;
		}
	}
}
