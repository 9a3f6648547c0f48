// Brick set of a tower (TaskManagerScript.SetJengaBrickSet).
public enum EJENGASET { eSetDefault }
