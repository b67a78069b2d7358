// No quest thing is named by the code.
public enum QuestsType { }
