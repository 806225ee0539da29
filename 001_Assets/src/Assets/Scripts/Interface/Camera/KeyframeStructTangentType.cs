// The tangent of a camera path segment's ends.
public enum KeyframeStructTangentType { Constant }
