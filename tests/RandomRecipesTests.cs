/*
 * Loads the RandomRecipes mod once through the stubs and checks its settings, options menu and
 * generated recipes. The static constructor writes a config file first, so the mod's bindings read
 * those values when Host.Load runs. Each test then resets the weights, sets numRandomCraftables,
 * starts a run and inspects CraftableCatalog.craftableDefs or the captured console output. All
 * tests share this static state, so a test that adds a recipe or turns an option off puts it back
 * afterwards.
 */
using RandomRecipes;
using RiskOfOptions;
using RiskOfOptions.Options;
using RoR2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using RecipeType = RandomRecipes.RandomCraftableManager.RecipeType;

// The mod's state is static and it is loaded once for all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RandomRecipesTests
{
    static RandomRecipesTests()
    {
        Directory.CreateDirectory("BepInEx/config");
        // Number of Recipes should load as 7, and Log Recipes as true; the WhitesToGreen text
        // cannot be converted to a float, so Bind keeps that weight's default (5, as the settings
        // test expects).
        File.WriteAllText("BepInEx/config/RandomRecipes.cfg",
            "[Recipes]\nNumber of Recipes = 7\nWhitesToGreen Weight = not a number\n[Debug]\nLog Recipes = true\n");
        Host.Load(riskOfOptions: true);
    }

    // Every test starts from the weights in the config.
    public RandomRecipesTests() => Options.OnLoadFinished();

    /// <summary>
    /// Returns the catalog's own list rather than a copy, so anything the caller adds or removes
    /// changes what the next run sees.
    /// </summary>
    static List<CraftableDef> StartRun(int recipes, Run run = null)
    {
        RandomCraftableManager.numRandomCraftables = recipes;
        (run ?? Host.NewRun()).Start();
        return CraftableCatalog.craftableDefs;
    }

    /// <summary>
    /// Console output is captured in a StringWriter and then sent back to a new auto-flushing
    /// standard output; splitting on '\n' with RemoveEmptyEntries drops the empty string after the
    /// last newline.
    /// </summary>
    static string[] Output(Action action)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        action();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void LoadSetsConfigAndStartsRecipesAtRunStart()
    {
        Assert.NotNull(RandomRecipes.RandomRecipes.config);
        Assert.NotNull(Assets.assetBundle);
        Assert.Equal(3, StartRun(3).Count);
    }

    [Fact]
    public void SettingsAreReadFromTheFileAndMirroredWhenChanged()
    {
        Assert.Equal(7, RandomCraftableManager.numRandomCraftables);
        Assert.Equal(5f, RandomCraftableManager.recipeTypeWeights[RecipeType.WhitesToGreen]);
        Assert.True(Options.logRecipes.Value);
        // This weight is absent from the written file, yet Bind saves every bound entry, so its
        // default shows up in the file.
        Assert.Contains("OrangeAndLesserToYellow Weight = 0.8", File.ReadAllText("BepInEx/config/RandomRecipes.cfg"));

        // The new value reaches recipeTypeWeights only through the entry's SettingChanged handler;
        // no reload is called.
        Options.greensToRedWeight.Value = 0.5f;
        Assert.Equal(0.5f, RandomCraftableManager.recipeTypeWeights[RecipeType.GreensToRed]);
    }

    [Fact]
    public void MenuGetsEveryOptionTheDescriptionAndTheIcon()
    {
        // Ten step sliders plus one checkbox leaves exactly one option of some other kind in the
        // count of 12.
        Assert.Equal(12, ModSettingsManager.options.Count);
        Assert.Equal(10, ModSettingsManager.options.OfType<StepSliderOption>().Count());
        Assert.Same(Options.logRecipes, ModSettingsManager.options.OfType<CheckBoxOption>().Single().entry);
        Assert.Equal("Config options for RandomRecipes.", ModSettingsManager.description);
        Assert.Equal("icon", ModSettingsManager.icon.name);
    }

    [Theory]
    [InlineData(RecipeType.WhitesToGreen, "white", "white", "green", 1)]
    [InlineData(RecipeType.GreensToRed, "green", "green", "red", 1)]
    [InlineData(RecipeType.GreensToYellow, "green", "green", "yellow", 1)]
    [InlineData(RecipeType.LessersToOrange, "lesser", "lesser", "orange", 1)]
    [InlineData(RecipeType.GreenAndWhiteToGreen, "green", "white", "green", 1)]
    [InlineData(RecipeType.GreensToGreen, "green", "green", "green", 1)]
    [InlineData(RecipeType.ScrapAndGreenTo2White, "scrap", "green", "white", 2)]
    [InlineData(RecipeType.ScrapAndRedTo4White, "scrap", "red", "white", 4)]
    [InlineData(RecipeType.OrangeAndLesserToRed, "orange", "lesser", "red", 1)]
    [InlineData(RecipeType.OrangeAndLesserToYellow, "orange", "lesser", "yellow", 1)]
    public void EachTypeDrawsFromItsTiersAndWeightZeroNeverComes(RecipeType recipeType, string tier1, string tier2, string resultTier, int resultCount)
    {
        var tiers = new Dictionary<string, List<PickupIndex>>
        {
            ["white"] = Host.white, ["green"] = Host.green, ["red"] = Host.red, ["yellow"] = Host.yellow,
            ["orange"] = Host.orange, ["scrap"] = Host.scrap, ["lesser"] = Host.white.Concat(Host.green).ToList()
        };
        // Weight 1 for the tested type and 0 for every other type, so all 30 recipes must come
        // from that one type. For example, with GreensToRed each recipe needs two green
        // ingredients and one red result.
        foreach (RecipeType other in Enum.GetValues(typeof(RecipeType)))
            RandomCraftableManager.recipeTypeWeights[other] = other == recipeType ? 1f : 0f;

        var recipes = StartRun(30);
        Assert.Equal(30, recipes.Count);
        Assert.All(recipes, recipe =>
        {
            Assert.Contains(recipe.ingredient1, tiers[tier1]);
            Assert.Contains(recipe.ingredient2, tiers[tier2]);
            Assert.Contains(recipe.result, tiers[resultTier]);
            Assert.Equal(resultCount, recipe.resultCount);
        });
    }

    [Fact]
    public void ATypeWhoseItemsTheRunLacksGivesNoRecipe()
    {
        foreach (RecipeType other in Enum.GetValues(typeof(RecipeType)))
            RandomCraftableManager.recipeTypeWeights[other] = other == RecipeType.GreensToRed ? 1f : 0f;
        Run run = Host.NewRun();
        // Clearing the tier-3 list leaves GreensToRed no result to pick from, so none of the 10
        // requested recipes is made.
        run.availableTier3DropList.Clear();
        Assert.Empty(StartRun(10, run));
    }

    [Fact]
    public void MoreRecipesThanOneBatchAllArrive()
    {
        string[] output = Output(() => StartRun(250));
        Assert.Equal(250, CraftableCatalog.craftableDefs.Count);
        // The recipes are expected to arrive in batches of at most 100, so a request for 250 logs
        // batches of 100, 100 and 50.
        Assert.Equal(new[] { 100, 100, 50 }, output.Select(line => Regex.Match(line, @"Received (\d+) recipes"))
            .Where(match => match.Success).Select(match => int.Parse(match.Groups[1].Value)));
    }

    [Fact]
    public void ASecondRunReplacesTheFirstRunsRecipesOnly()
    {
        // Added straight to the catalog, this recipe did not come from a run. After two runs of 5
        // recipes each, 6 remain: the second run's 5 plus this one, so only the first run's
        // recipes were replaced.
        var baseRecipe = new CraftableDef { ingredient1 = Host.white[0], ingredient2 = Host.white[1], result = Host.green[0], resultCount = 1 };
        CraftableCatalog.craftableDefs.Add(baseRecipe);
        StartRun(5);
        var recipes = StartRun(5);
        Assert.Equal(6, recipes.Count);
        Assert.Contains(baseRecipe, recipes);
        // Removed because the catalog is shared and later tests count its entries.
        CraftableCatalog.craftableDefs.Remove(baseRecipe);
    }

    [Fact]
    public void LogRecipesListsEachRecipeOnlyWhenOn()
    {
        string[] output = Output(() => StartRun(3));
        // Matches one log line per recipe, shaped like "] Type: a + b = 1 x c".
        Assert.Equal(3, output.Count(line => Regex.IsMatch(line, @"\] \w+: \S+ \+ \S+ = \d x \S+$")));

        Options.logRecipes.Value = false;
        output = Output(() => StartRun(3));
        // Turned back on before the assertion, so later tests still log even if this assertion
        // fails.
        Options.logRecipes.Value = true;
        Assert.DoesNotContain(output, line => line.Contains(" x "));
    }
}
