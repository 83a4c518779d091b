// Stand-in for Easy Save 2's ES2Settings: plain settings data; nothing reads it.
public class ES2Settings
{
	public enum OptimizeMode { Fast, Reflection }

	public OptimizeMode optimizeMode;
	public bool encrypt;
	public string encryptionPassword;
}
