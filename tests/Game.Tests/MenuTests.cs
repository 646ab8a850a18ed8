using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MinutesStepWithinTheOptions()
    {
        Scene.New();
        Scene.Make<ConnectMenu>(m => m.timeOptions.AddRange(new[] { 5, 10, 15, 20, 25 }));
        Text text = Scene.Text();
        IntegerSettingController c = Scene.Make<IntegerSettingController>(s => { s.type = SettingType.Minutes; s.text = text; });
        for (int i = 0; i < 4; i++) c.Next();
        Assert.Equal("25", text.text);
        c.Next();
        Assert.Equal("25", text.text);
        for (int i = 0; i < 5; i++) c.Previous();
        Assert.Equal("5", text.text);
    }
}
