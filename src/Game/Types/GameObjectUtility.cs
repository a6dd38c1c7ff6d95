/*
 * Gets, creates and finds Metadata components tagged with an asset id, on a GameObject or its
 * direct children, and stops DOTween tweens attached to an object.
 */
using UnityEngine;
using DG.Tweening;


namespace Game.Types
{
	public static class GameObjectUtility
	{
		/// <summary>
		/// Adds Metadata when it is missing, otherwise overwrites the existing Id, so the returned
		/// component always carries _assetId.
		/// </summary>
		public static Metadata CreateMetadata(GameObject _gameObject, string _assetId)
		{
			Metadata metadata = _gameObject.GetComponent<Metadata>();


			if (metadata == null)
			{
				metadata = _gameObject.AddComponent<Metadata>();
				metadata.Id = _assetId;
			}
			else if (metadata.Id != _assetId)
			{
				metadata.Id = _assetId;
			}
			return metadata;
		}
		/// <summary>
		/// Searches only direct children, and the first child with a matching Id wins. Otherwise a
		/// new child named after the Metadata type is created and parented without keeping its
		/// world position.
		/// </summary>
		public static Metadata CreateMetadataInChild(GameObject _gameObject, string _assetId)
		{
			Transform _transform = _gameObject.transform;
			Metadata metadata = null;

			for (int i = 0; i < _transform.childCount; i++)
			{
				var childTransform = _transform.GetChild(i);

				Metadata childMetadata = childTransform.GetComponent<Metadata>();

				if (childMetadata != null && childMetadata.Id == _assetId)
				{
					metadata = childMetadata;
					break;
				}
			}

			if (metadata == null)
			{
				var metadataType = typeof(Metadata);

				var metadataTypeName = metadataType.Name;

				var metadataGameObject = new GameObject(metadataTypeName);
				var metadataTransform = metadataGameObject.transform;
				metadataTransform.SetParent(_transform, false);

				var metadataComponent = metadataGameObject.AddComponent<Metadata>();

				metadataComponent.Id = _assetId;

				metadata = metadataComponent;
			}
			else if (metadata.Id != _assetId)
			{
				metadata.Id = _assetId;
			}

			return metadata;
		}

		/// <summary>
		/// Checks only the object itself; a Metadata with another Id gives null.
		/// </summary>
		public static Metadata FindMetadata(GameObject _gameObject, string _assetId)
		{
			Metadata metadata = _gameObject.GetComponent<Metadata>();

			if (metadata != null && metadata.Id == _assetId)
			{
				return metadata;
			}

			return null;
		}

		/// <summary>
		/// Searches direct children only, not the object itself or deeper descendants.
		/// </summary>
		public static Metadata FindMetadataInChild(GameObject _gameObject, string _assetId)
		{
			Transform _transform = _gameObject.transform;

			for (int i = 0; i < _transform.childCount; i++)
			{
				var childTransform = _transform.GetChild(i);

				Metadata childMetadata = childTransform.GetComponent<Metadata>();

				if (childMetadata != null && childMetadata.Id == _assetId)
				{
					return childMetadata;

				}
			}

			return null;
		}

		/// <summary>
		/// Rewinds the object's tweens, delays included, to their start values before killing them,
		/// so the object is left in its initial state.
		/// </summary>
		public static void StopAnimations(GameObject _gameObject)
		{
			DOTween.Rewind(_gameObject, true);
			DOTween.Kill(_gameObject);
		}

	}
}
