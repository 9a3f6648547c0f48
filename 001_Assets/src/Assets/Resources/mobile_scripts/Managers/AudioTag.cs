// Which AudioManager clip table a sound id indexes.
public enum AudioTag { AMBIENT, SOUNDFX }
