// Font and colour of a UITextObject.
public enum TextStyle { BLACK, WHITE, DROP_SHADOW, BLACK_SMALL, WHITE_SMALL, DROP_SHADOW_SMALL }
