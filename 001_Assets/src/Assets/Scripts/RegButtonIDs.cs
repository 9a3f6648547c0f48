// Button last pressed on the registration screen; NUMBER_ID means none.
public enum RegButtonIDs { BACK, REGISTER, NUMBER_ID }
