/*
 * Extension-method forms of GameObjectUtility. Each one passes its GameObject and asset id through
 * unchanged, so the behavior and its edge cases live in GameObjectUtility.
 */
using UnityEngine;

namespace Game.Types
{
	public static class GameObjectExtensions
	{
		public static Metadata CreateMetadata(this GameObject _instance, string _assetId)
		{
			return GameObjectUtility.CreateMetadata(_instance, _assetId);
		}

		public static Metadata CreateMetadataInChild(this GameObject _instance, string _assetId)
		{
			return GameObjectUtility.CreateMetadataInChild(_instance, _assetId);
		}

		public static Metadata FindMetadata(this GameObject _instance, string _assetId)
		{
			return GameObjectUtility.FindMetadata(_instance, _assetId);
		}

		public static Metadata FindMetadataInChild(this GameObject _instance, string _assetId)
		{
			return GameObjectUtility.FindMetadataInChild(_instance, _assetId);
		}

		public static void StopAnimations(this GameObject _instance)
		{
			GameObjectUtility.StopAnimations(_instance);
		}

	}

}
