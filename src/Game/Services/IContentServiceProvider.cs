/*
 * Creates and destroys assets and entities, optionally through pools that can be enabled,
 * disabled, or cleared per asset id or all at once. It also keeps a list of panels that callers
 * look up by type with try-style methods, plus a separate slot for a fade panel.
 */
using Game.Data;
using Game.Panels;
using Game.Types;
using UnityEngine;

namespace Game.Services {
	public interface IContentServiceProvider : IServiceProvider {
		void EnablePools();
		void DisablePools();
		void ClearPool(string _assetId);
		void ClearPools();
		T Create<T>(string _assetId, bool _usePool = false) where T : Object;
		Entity Create(Metadata _metadata);
		void Destroy(Entity _entity, bool _usePool = false);
		bool TryGetPanel<T>(out T panel) where T : Panel;
		void AddPanelInList<T>(T panel) where T : Panel;
		bool TryGetFadePanel(out FadePanel panel);
        void SetFadePanelInPool(FadePanel fadePanel);
		bool TryRemovePanelInList<T>(T panel) where T : Panel;
	}
}
