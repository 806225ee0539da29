// The input service in the registry (made or found by the service at its start, as the others).
public partial class kService {
	public static kInput input;
}
