/*
 * Declares a no-argument callback delegate and serial or parallel text modes.
 */
using UnityEngine;

public delegate void StateCallback();
public enum TextType {
	serial,
	parallel
};
