/*
 * Value structs grouping the color choices for buttons, LEDs, icons and the graphic LCD. Each
 * group has a setting-mode field plus the colors it uses.
 */
namespace DownloadTool
{
    public struct ButtonSetting
    {
        public SaveLoadColors.eButtonsSetting ButtonsColorSetting;
        public ValvoNex.eColorSelect checkedButtonColor;
        public ValvoNex.eColorSelect uncheckedButtonColor;
        
        public SaveLoadColors.eLedsSetting LedsColorSetting;
        public ValvoNex.eColorSelect checkedLEDColor;
        public ValvoNex.eColorSelect uncheckedLEDColor;
    }
    
    public struct LCDSettings
    {
        public SaveLoadColors.eIconsSetting IconsColorSetting;
        public ValvoNex.eColorSelect checkedIconColor;
        public ValvoNex.eColorSelect uncheckedIconColor;

        /// <summary>
        /// Unlike the checked/unchecked pairs above, the LCD group holds three colors: background,
        /// dot and symbol.
        /// </summary>
        public SaveLoadColors.eGraphLCDSetting GraphLCDColorSetting;
        public ValvoNex.eColorSelect LCDBackGroundColor;
        public ValvoNex.eColorSelect LCDDotColor;
        public ValvoNex.eColorSelect LCDSymbolColor;
    }
}
