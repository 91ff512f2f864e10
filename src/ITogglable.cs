/// <summary>
/// Contract for objects switched on or off by a bool, plus toggle kinds.
/// </summary>
public interface ITogglable {
	void OnToggle( bool value );
}
public enum ToggleType {
	Checkbox,
	Radio,
}
