/*
 * Value kinds a plist entry can hold, scalars and containers.
 */
using System;
using System.Collections.Generic;

public enum ISD_PlistValueTypes {
	String,
	Integer,
	Float,
	Boolean,
	Array,
	Dictionary
	
};
