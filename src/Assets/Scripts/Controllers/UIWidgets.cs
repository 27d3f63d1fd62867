//Indices into UIController.ui_widgets
public enum UIWidgets
{
    LIFE_INFO = 1,
    MONEY = 2,
    DIAMOND = 3
}
