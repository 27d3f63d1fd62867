/*
 * A serializable HUDBase subclass that adds no members of its own.
 */
using System;

[Serializable]
public class MenuOption : HUDBase
{
}
