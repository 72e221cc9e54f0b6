/*
 * Checks the scheme panel's function blocks: adding all five kinds, moving the selection between
 * them, and saving every kind with its settings to a configuration file and loading them back in
 * order. A second test covers the hex converter used for the input mask.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DownloadTool;
using DownloadTool.Controls;
using Xunit;

namespace DownloadTool.Tests
{
    public class SchemeTests
    {
        [Fact]
        public void AllFiveBlockKindsComeBackFromTheConfigurationFile()
        {
            MainForm main = Ui.Open();
            SchemePanel scheme = Ui.Get<SchemePanel>(main, "schemePanel");
            for (int i = 1; i <= 5; i++)
                Ui.Click(main, "mnAddBlock" + i);
            // Each newly added block takes the selection and the property grid; clicking another
            // block moves both.
            Assert.Equal(5, scheme.ListBlocks.Count);
            Assert.True(scheme.ListBlocks[4].Selected);
            Assert.False(scheme.ListBlocks[0].Selected);
            Assert.Same(scheme.ListBlocks[4], Ui.Get<PropertyGrid>(main, "propertyGrid").SelectedObject);
            Ui.Call(scheme.ListBlocks[1], "OnClick", EventArgs.Empty);
            Assert.True(scheme.ListBlocks[1].Selected);
            Assert.False(scheme.ListBlocks[4].Selected);
            Assert.Same(scheme.ListBlocks[1], Ui.Get<PropertyGrid>(main, "propertyGrid").SelectedObject);

            Block_InputRegulator input = (Block_InputRegulator)scheme.ListBlocks[0];
            input.SlaveAddr = 12;
            input.RegisterAddr = 4001;
            input.OutID = eUserVarId.User_Var_7_HR10;
            // The converter turns ff0 into the text stored in InputMask, which comes back as
            // 0x0FF0, four upper-case digits.
            input.InputMask = (string)new HexNumberTypeConverter().ConvertFrom("ff0");
            input.RemoteControl = eUserVarId.User_Var_2_HR5;
            ((Block_OutputRegulator)scheme.ListBlocks[1]).InputID = eUserVarId.User_Var_Not_Used;
            ((Block_TelectricValveRegulator)scheme.ListBlocks[2]).Xp_FIX = 1500;
            Block_MathematicsRegulator math = (Block_MathematicsRegulator)scheme.ListBlocks[3];
            math.AB_Operation = eOperationType.A_MAX_B;
            // Inputs set to Not_Used must also survive the round trip.
            math.B_UVID_IN = eUserVarId.User_Var_Not_Used;
            math.A_DIV = 4;
            ((Block_BooleanRegulator)scheme.ListBlocks[4]).AB_Operation = eBoolOperationType.A_XOR_B;
            scheme.ListBlocks[4].PositionX = 300;
            string file = Path.Combine(Ui.TempDir, "scheme.cfg");
            // The blocks are written together with the screens through the main screen's
            // WriteToFile.
            Assert.True(Device2.Screens[0].WriteToFile(file, scheme));

            Ui.Answering(f => DialogResult.OK, () => Ui.Click(main, "btNew"));
            Assert.Empty(scheme.ListBlocks);
            Ui.Call(main, "LoadConfiguration", file);

            // The types must come back in the order they were added, from REGULATOR_IN to
            // REGULATOR_BOOLEAN.
            Assert.Equal(new[] { eBlockType.REGULATOR_IN, eBlockType.REGULATOR_OUT, eBlockType.REGULATOR_TELECTRIC_VALVE, eBlockType.REGULATOR_MATH, eBlockType.REGULATOR_BOOLEAN },
                scheme.ListBlocks.ConvertAll(b => b.Type).ToArray());
            input = (Block_InputRegulator)scheme.ListBlocks[0];
            Assert.Equal(12, input.SlaveAddr);
            Assert.Equal(4001, input.RegisterAddr);
            Assert.Equal(eUserVarId.User_Var_7_HR10, input.OutID);
            Assert.Equal("0x0FF0", input.InputMask);
            Assert.Equal(eUserVarId.User_Var_2_HR5, input.RemoteControl);
            Assert.Equal(eUserVarId.User_Var_Not_Used, ((Block_OutputRegulator)scheme.ListBlocks[1]).InputID);
            // RemoteControl of the second block was never set, and it loads as Not_Used.
            Assert.Equal(eUserVarId.User_Var_Not_Used, scheme.ListBlocks[1].RemoteControl);
            Assert.Equal(1500, ((Block_TelectricValveRegulator)scheme.ListBlocks[2]).Xp_FIX);
            math = (Block_MathematicsRegulator)scheme.ListBlocks[3];
            Assert.Equal(eOperationType.A_MAX_B, math.AB_Operation);
            Assert.Equal(eUserVarId.User_Var_Not_Used, math.B_UVID_IN);
            Assert.Equal(4, math.A_DIV);
            Assert.Equal(eBoolOperationType.A_XOR_B, ((Block_BooleanRegulator)scheme.ListBlocks[4]).AB_Operation);
            Assert.Equal(300, scheme.ListBlocks[4].PositionX);
            Assert.Equal("Unit_5", scheme.ListBlocks[4].Name);
            main.Close();
        }

        [Fact]
        public void InputMaskTakesOnlyA16BitHexNumber()
        {
            HexNumberTypeConverter conv = new HexNumberTypeConverter();
            // Lower-case input is accepted and returned upper case with 0x; 0x10000 needs more
            // than 16 bits and zz is not hex, so both throw.
            Assert.Equal("0xABCD", conv.ConvertFrom("0xabcd"));
            Assert.ThrowsAny<Exception>(() => conv.ConvertFrom("0x10000"));
            Assert.ThrowsAny<Exception>(() => conv.ConvertFrom("zz"));
        }
    }
}
