// Review popup of the environment screen: declared, no popup uses it.
public enum ReviewPopupIDs { }
