// The plane DragRigidbody and Replace drag a brick in.
public enum DragPlanes { XY, XZ, YZ }
