/// <summary>
/// Puts None at 0, so an unset scene value names no scene.
/// </summary>
public enum SceneEnum{None,GameScene,MainMenuScene,ShopScene,SpeciesScene}
